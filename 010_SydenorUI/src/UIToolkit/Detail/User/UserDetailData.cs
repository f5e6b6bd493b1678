/*
 * Immutable carriers for a user detail view. UserDetailData holds profile fields, status flags and
 * activity data. UserLockedRoutesData describes routes a user has locked in a club challenge. Each
 * is filled once through its constructor and exposes get-only properties.
 */
namespace Sydenor.UI.UIToolkit.Detail.User;

using System.Collections.Generic;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;

/// <summary>
/// Takes every value as passed without null checks, so Age, Club, StatusText and Activity may be
/// null.
/// </summary>
public class UserDetailData
{
    public string FirebaseUid { get; }

    public string UserName { get; }

    public string AvatarUrl { get; }

    public CareerLevelViewModel CareerLevel { get; }

    public UserGender Gender { get; }

    public int? Age { get; }

    public string CountryCode { get; }

    public UserCurrentClubSnapshot Club { get; }

    public bool ShowStatus { get; }

    public bool IsOwner { get; }

    public bool IsOnline { get; }

    public string StatusText { get; }

    public UserActivityData Activity { get; }

    public UserDetailData(string firebaseUid, string userName, string avatarUrl, CareerLevelViewModel careerLevel, UserGender gender, int? age, string countryCode, UserCurrentClubSnapshot club,
        bool showStatus, bool isOwner, bool isOnline, string statusText, UserActivityData activity)
    {
        FirebaseUid = firebaseUid;
        UserName = userName;
        AvatarUrl = avatarUrl;
        CareerLevel = careerLevel;
        Gender = gender;
        Age = age;
        CountryCode = countryCode;
        Club = club;
        ShowStatus = showStatus;
        IsOwner = isOwner;
        IsOnline = isOnline;
        StatusText = statusText;
        Activity = activity;
    }
}

/// <summary>
/// isInChallenge defaults to true, and isPoked and allRoutesLocked default to false, unless a
/// caller passes them.
/// </summary>
public class UserLockedRoutesData
{
    public string ChallengeId { get; }

    public IReadOnlyList<Backend.ClubChallenge.Models.ClubChallengeRouteViewModel> Routes { get; }

    public int MaxLockedPerUser { get; }

    public bool IsInChallenge { get; }

    public bool IsPoked { get; }

    public bool AllRoutesLocked { get; }

    /// <summary>
    /// Shared empty value with no challenge id, no routes, a limit of 0 and not in a challenge; its
    /// HasRoutes is false.
    /// </summary>
    public static readonly UserLockedRoutesData None = new(null, System.Array.Empty<Backend.ClubChallenge.Models.ClubChallengeRouteViewModel>(), 0, false);

    public UserLockedRoutesData(string challengeId, IReadOnlyList<Backend.ClubChallenge.Models.ClubChallengeRouteViewModel> routes,
        int maxLockedPerUser, bool isInChallenge = true, bool isPoked = false, bool allRoutesLocked = false)
    {
        ChallengeId = challengeId;
        IsPoked = isPoked;
        AllRoutesLocked = allRoutesLocked;
        // A null list becomes an empty array, so Routes is never null and HasRoutes needs no null
        // check.
        Routes = routes ?? System.Array.Empty<Backend.ClubChallenge.Models.ClubChallengeRouteViewModel>();
        MaxLockedPerUser = maxLockedPerUser;
        IsInChallenge = isInChallenge;
    }

    public bool HasRoutes => Routes.Count > 0;
}

/// <summary>
/// Current activity of the user: a content tile, whether it can be joined, and optional route and
/// event identifiers.
/// </summary>
public class UserActivityData
{
    public IContentData Tile { get; }

    public bool IsJoinable { get; }

    public int? RouteId { get; }

    public string EventId { get; }

    public UserActivityData(IContentData tile, bool isJoinable, int? routeId, string eventId)
    {
        Tile = tile;
        IsJoinable = isJoinable;
        RouteId = routeId;
        EventId = eventId;
    }
}
