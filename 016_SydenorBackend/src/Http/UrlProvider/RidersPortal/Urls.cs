/*
 * Builds links into the riders portal from its configured base URL, either wrapped in a token
 * login redirect or as plain public links. Callers pick a static path constant whose {n}
 * placeholders line up with the params forwarded to Get. The composer then turns the resolved
 * target into a URI.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Http;

namespace Sydenor.Backend.Http.UrlProvider.RidersPortal
{
  #region SydenorAuthenticatedPortal

  public class RidersPortalUrlComposer : SydenorAuthUrlComposer
  {
    public sealed override Uri BaseUri { get; } = new Uri(Settings.AppConfig.Services.RidersPortalUrl);

    public RidersPortalUrlComposer(IHttpRequestManager requestManager, IOAuthTokenProvider tokenProvider) : base(
      requestManager, tokenProvider)
    {
    }

    public async Task<Uri> GetAuthUrl(RidersPortalAuthUrl targetUrl, params object[] urlParams)
    {
      return await GetAuthUrl(targetUrl.Get(urlParams));
    }

    public Uri GetPublicUrl(RidersPortalPublicUrl targetUrl, params object[] urlParams)
    {
      return GetPublicUrl(targetUrl.Get(urlParams));
    }

    /// <summary>
    /// Works the same way as the account portal: the configured path is replaced by login, and any
    /// base query is lost. The target is escaped whole, so a query inside it stays inside
    /// redirectTo; for example, ?segment=7 becomes %3Fsegment%3D7.
    /// </summary>
    protected override Uri BuildAuthUri(Uri target, string token)
    {
      var uriBuilder = new UriBuilder(BaseUri)
      {
        Path = "login",
        Query = $"redirectTo={Uri.EscapeDataString(target.ToString())}&token={token}"
      };

      return uriBuilder.Uri;
    }
  }

  public class RidersPortalAuthUrl : SydenorAuthUrl
  {
    /// <summary>
    /// MyActivities and TrainingCalendar are distinct instances with the same path, so changing one
    /// does not change the other. SegmentLeaderboard is the only path with two placeholders, {0} in
    /// the path and {1} in its query.
    /// </summary>
    public static readonly RidersPortalAuthUrl
      Home = new RidersPortalAuthUrl("/"),
      ActivityDetail = new RidersPortalAuthUrl("/activity/{0}"),
      MyActivities = new RidersPortalAuthUrl("/training-calendar"),
      TrainingCalendar = new RidersPortalAuthUrl("/training-calendar"),
      MyProfile = new RidersPortalAuthUrl("/profile/settings"),
      ChallengeDetail = new RidersPortalAuthUrl("/challenges/{0}"),
      ConnectedApps = new RidersPortalAuthUrl("/settings/connected-apps"),
      MyCareer = new RidersPortalAuthUrl("/profile/career"),
      EventRaceDetail = new RidersPortalAuthUrl("/events/race/{0}"),
      EventGroupRideDetail = new RidersPortalAuthUrl("/events/group-ride/{0}"),
      WorkoutCreate = new RidersPortalAuthUrl("/workouts/create"),
      EventCreate = new RidersPortalAuthUrl("/events/setup"),
      Friends = new RidersPortalAuthUrl("/friends"),
      GlobalChallengeLeaderboard = new RidersPortalAuthUrl("/global-challenge/contributors"),
      SignedInDevices = new RidersPortalAuthUrl("/settings/signed-in-devices"),
      EventLeaderboard = new RidersPortalAuthUrl("/events/{0}/leaderboard"),
      ZonesSettings = new RidersPortalAuthUrl("/user-settings/zones"),
      UserSettings = new RidersPortalAuthUrl("/user-settings"),
      SegmentLeaderboard = new RidersPortalAuthUrl("/route/{0}/segments?segment={1}"),

      SocialGetStarted = new RidersPortalAuthUrl("/social"),
      SocialCreateClub = new RidersPortalAuthUrl("/social/club/create/basics"),
      SocialCreateCommunity = new RidersPortalAuthUrl("/social/community/create/basics"),
      ClubDetail = new RidersPortalAuthUrl("/social/clubs/{0}"),
      CommunityDetail = new RidersPortalAuthUrl("/social/communities/{0}"),
      ClubMembers = new RidersPortalAuthUrl("/social/clubs/{0}/members"),
      ClubChallengeLeaderboard = new RidersPortalAuthUrl("/social/club-challenges/{0}");

    public RidersPortalAuthUrl(string url) : base(url)
    {
    }

    /// <summary>
    /// Keeps the path but retypes it as public. No public riders-portal paths are predefined, so
    /// this method or the constructor is how one is made.
    /// </summary>
    public RidersPortalPublicUrl ToPublic()
    {
      return new RidersPortalPublicUrl(this.url);
    }
  }

  public class RidersPortalPublicUrl : SydenorPublicUrl
  {
    public RidersPortalPublicUrl(string url) : base(url)
    {
    }
  }

  #endregion
}
