/*
 * Loads the data for a user's detail screen using backend managers taken from the IoC container in
 * Awake. LoadAsync first looks for the user in the friend list and builds the data from that
 * friend record. Only for non-friends does it fetch the online status and the public profile
 * separately. LoadClubChallengeLockedRoutesAsync reports route locks in the running club
 * challenge, but only when the viewed user's club matches the local user's club read in Awake.
 * Backend calls run after switching to a background thread, and results are built after returning
 * to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Career.Levels;

namespace Sydenor.UI.UIToolkit.Detail.User
{
    public class UserDetailScreenController : UitkScreenController
    {
        private IFriendManager friendManager;
        private IUserProfileManager userProfileManager;
        private CareerManager careerManager;
        private ClubChallengeManager clubChallengeManager;
        private string localUserClubId;

        protected override void Awake()
        {
            base.Awake();
            friendManager = Caliburn.Micro.IoC.Get<IFriendManager>();
            userProfileManager = Caliburn.Micro.IoC.Get<IUserProfileManager>();
            careerManager = Caliburn.Micro.IoC.Get<CareerManager>();
            clubChallengeManager = Caliburn.Micro.IoC.Get<ClubChallengeManager>();
            // Read once here, so a later club change by the local user is not seen by
            // LoadClubChallengeLockedRoutesAsync.
            localUserClubId = userProfileManager.GetUser()?.Club?.Id;
        }

        public async Task<UserDetailData> LoadAsync(string userId, bool showStatus, bool isOwner, CancellationToken ct)
        {
            // Moves the manager calls off the main thread. The MainThreadAsync call before each
            // built result brings construction back to the main thread.
            await UnityEngine.Awaitable.BackgroundThreadAsync();

            var friends = await friendManager.GetAllFriendsAsync(ct);
            ct.ThrowIfCancellationRequested();

            var friend = friends?.Find(f => f.FirebaseUid == userId);
            if (friend != null)
            {
                await UnityEngine.Awaitable.MainThreadAsync();
                // After returning to the main thread, the this == null check returns null instead
                // of building data when the controller compares equal to null.
                return this == null ? null : CreateFromFriend(friend, isOwner);
            }

            // Online status is fetched before the profile, and only when showStatus is set;
            // otherwise it is Unknown.
            var onlineState = await LoadOnlineStateAsync(userId, showStatus, ct);
            ct.ThrowIfCancellationRequested();

            // Searches for just this id, then matches the returned profile by FirebaseUid, so a
            // profile for any other user is ignored.
            var profiles = await userProfileManager.SearchUser(new List<string> { userId }, 1, 0, ct);
            var profile = profiles?.Find(p => p?.FirebaseUid == userId);

            await UnityEngine.Awaitable.MainThreadAsync();

            if (this == null)
                return null;

            // A missing profile is logged and yields null, so callers must handle a null result as
            // well as cancellation.
            if (profile == null)
            {
                Log.Warn("User profile not found for user {UserId}", userId);
                return null;
            }

            return CreateFromPublicProfile(userId, profile, onlineState, showStatus, isOwner);
        }

        private UserDetailData CreateFromFriend(FriendData friend, bool isOwner)
        {
            var onlineState = friend.OnlineState;
            // A friend without an online state counts as offline, gets the offline text and has no
            // activity data.
            var state = onlineState?.State ?? UserOnlineState.Offline;
            var entityTileContent = onlineState?.EntityTile;

            // Friends always show status, whatever showStatus the caller passed. Activity data is
            // built only when the online state has an entity tile.
            return new UserDetailData(
                friend.FirebaseUid,
                friend.UserName,
                friend.AvatarUrl,
                friend.CareerLevel?.GetLevelModel(careerManager),
                friend.Gender,
                friend.Age,
                friend.CountryCode,
                friend.Club,
                showStatus: true,
                isOwner,
                IsOnline(state),
                onlineState?.GetOnlineStateText(true)
                    ?? I18n.Get("FriendOnlineStateOffline"),
                entityTileContent is null
                    ? null
                    : new UserActivityData(entityTileContent, onlineState.IsJoinable, onlineState.RouteId, onlineState.EventId)
            );
        }

        private UserDetailData CreateFromPublicProfile(
            string userId,
            IPublicUserProfile profile,
            UserOnlineState onlineState,
            bool showStatus,
            bool isOwner)
        {
            // Public profiles never carry activity data. The status text comes from the state
            // loaded earlier, which is Unknown when status was not requested or not found.
            return new UserDetailData(
                userId,
                profile.Username,
                profile.ProfileImageUrl,
                profile.CareerLevel?.GetLevelModel(careerManager),
                profile.UserGender,
                profile.Age,
                profile.CountryCode,
                profile.Club,
                showStatus,
                isOwner,
                IsOnline(onlineState),
                GroupMemberExtensions.GetOnlineStateText(onlineState),
                null
            );
        }

        public async Task<UserLockedRoutesData> LoadClubChallengeLockedRoutesAsync(string userId, string userClubId, CancellationToken ct)
        {
            // Locks are only shown for members of the local user's own club. For example, a user
            // in club B viewed from club A gets None without any backend call.
            if (string.IsNullOrEmpty(userClubId) || userClubId != localUserClubId)
                return UserLockedRoutesData.None;

            await UnityEngine.Awaitable.BackgroundThreadAsync();

            var challenge = await clubChallengeManager.GetRunningChallengeAsync(ct);
            ct.ThrowIfCancellationRequested();

            if (challenge == null)
                return UserLockedRoutesData.None;

            var detail = await clubChallengeManager.GetClubChallengeDetailAsync(challenge.Id, ct);
            ct.ThrowIfCancellationRequested();

            if (detail == null)
                return UserLockedRoutesData.None;

            var lockedRoutes = await clubChallengeManager.GetUserLockedGoalsAsync(detail, userId, ct);
            ct.ThrowIfCancellationRequested();

            // allRoutesLocked is true once the challenge's locked goal count reaches its goal
            // count, e.g. 5 of 5 or more.
            var isPoked = detail.PokedFirebaseUids.Contains(userId);
            var allRoutesLocked = detail.GoalsLockedCount >= detail.GoalsCount;

            await UnityEngine.Awaitable.MainThreadAsync();

            if (this == null)
                return UserLockedRoutesData.None;

            // A missing rules object gives a per-user lock limit of 0.
            return new UserLockedRoutesData(
                challenge.Id,
                lockedRoutes,
                challenge.Rules?.MaxCountOfItemsLockedByUser ?? 0,
                isInChallenge: true,
                isPoked,
                allRoutesLocked
            );
        }

        private async Task<UserOnlineState> LoadOnlineStateAsync(string userId, bool showStatus, CancellationToken ct)
        {
            // Unknown is returned both when status is not wanted and when it is not found; only
            // the second case is logged.
            if (!showStatus)
                return UserOnlineState.Unknown;

            var statuses = await userProfileManager.GetUsersStatusAsync(new List<string> { userId }, ct);
            var status = statuses?.Find(s => s?.FirebaseUid == userId);

            if (status != null)
                return status.OnlineState;

            Log.Warn("User status not found for user {UserId}", userId);
            return UserOnlineState.Unknown;
        }

        public async Task<bool> PokeUserAsync(string challengeId, string userId, CancellationToken ct)
        {
            // Returns true on success and also when the challenge service refuses the poke, which
            // is logged with its error code. Any other failure returns false, while cancellation
            // is rethrown to the caller.
            try
            {
                await clubChallengeManager.SendClubChallengePokeAsync(challengeId, userId, ct);
                return true;
            }
            catch (ClubChallengeException ex)
            {
                Log.Warn(ex, "Club challenge {challengeId} refused poking firebaseUid {firebaseUid}: {errorCode}", challengeId, userId, ex.ErrorCode);
                return true;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to poke firebaseUid {firebaseUid} in club challenge {challengeId}", userId, challengeId);
                return false;
            }
        }

        /// <summary>
        /// Offline, Unknown and any state not listed count as offline.
        /// </summary>
        private static bool IsOnline(UserOnlineState state)
        {
            return state is UserOnlineState.Online
                or UserOnlineState.InEvent
                or UserOnlineState.InTraining
                or UserOnlineState.InWorkout;
        }
    }
}
