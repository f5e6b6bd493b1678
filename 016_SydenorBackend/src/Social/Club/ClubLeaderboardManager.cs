/*
 * Builds weekly club leaderboards from each member's cycling statistics for the current
 * Monday-based UTC week. Both public builders take the club's members and fetch indoor and outdoor
 * statistics for all of them in two calls. The widget builder adds the two distances and keeps the
 * top N riders. The screen builder merges distance, climb and duration, flags the current user and
 * friends, and then passes the rows to SortLeaderboardList, which orders them and assigns 1-based
 * positions. Failures return null, while cancellation requested through the caller's token is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response.UserStatistics;
using NLog;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using UnityEngine;

namespace Sydenor.Backend.Social.Club
{
    public class ClubLeaderboardManager
    {
        public enum SortingParameter
        {
            Distance,
            ElevationGain,
            Indoor,
            Outdoor,
            ActiveTime,
            MemberSince,

            // The names the analytics mapping uses for the same parameters.
            Elevation = ElevationGain,
            /// <summary>
            /// These aliases share the numeric values of ElevationGain, Indoor and Outdoor, so the
            /// switch in SortLeaderboardList treats them exactly like those members.
            /// </summary>
            IndoorCyclingExperience = Indoor,
            OutdoorCyclingExperience = Outdoor
        }

        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        private readonly IBffUserClient userClient;
        private readonly IUserProfileManager userProfileManager;
        private readonly IFriendManager friendManager;

        /// <summary>
        /// Each dependency is required, and a null argument throws ArgumentNullException at
        /// construction.
        /// </summary>
        public ClubLeaderboardManager(
            IBffUserClient bffUserClient,
            IUserProfileManager bffUserProfileManager,
            IFriendManager bffFriendManager)
        {
            userClient = bffUserClient ?? throw new ArgumentNullException(nameof(bffUserClient));
            userProfileManager = bffUserProfileManager ?? throw new ArgumentNullException(nameof(bffUserProfileManager));
            friendManager = bffFriendManager ?? throw new ArgumentNullException(nameof(bffFriendManager));
        }

        /// <summary>
        /// Returns up to topCount rows ranked by combined indoor and outdoor distance for the week
        /// so far. It returns null rather than an empty list when there are no members, when either
        /// statistics response lacks its UserStats, or on any failure other than requested
        /// cancellation.
        /// </summary>
        public async Task<List<ClubLeaderboardWidgetItemData>> GetClubLeaderboardWidgetList(
            List<GroupUserData> members,
            int topCount = 5,
            System.Threading.CancellationToken ct = default)
        {
            if (members == null || members.Count == 0)
            {
                Log.Warn("No members provided to get leaderboard");
                return null;
            }

            try
            {
                // From here on the method runs on a background thread, so the statistics work
                // stays off the caller's thread.
                await Awaitable.BackgroundThreadAsync();

                var now = DateTime.UtcNow;
                var weekStart = this.GetWeekStartDate(now);
                // Members are identified by FirebaseUid in the statistics requests, but the
                // dictionaries below are keyed by the User object. If two members give equal keys,
                // ToDictionary throws and the general catch returns null.
                var userIds = members.Select(m => m.User.FirebaseUid).ToList();

                // Fetch statistics for all users
                var usersIndoorStatistics = await this.userClient.GetUsersStatisticsAsync(weekStart, now, userIds, ActivityType.Indoor, ct);
                // The indoor and outdoor requests run one after the other, and both use the same
                // week window and token.
                var userOutdoorStatistics = await this.userClient.GetUsersStatisticsAsync(weekStart, now, userIds, ActivityType.Outdoor, ct);

                // A failed profile lookup yields null rather than an exception, so the list is
                // still built with no row marked as the current user.
                var currentUser = await this.GetCurrentUserProfile();
                var currentUserFirebaseUid = currentUser?.FirebaseUid;

                // A missing result for either activity type aborts the whole widget, so a partial
                // total is never shown.
                if (usersIndoorStatistics?.UserStats == null || userOutdoorStatistics?.UserStats == null)
                {
                    Log.Warn("Failed to get user statistics for leaderboard");
                    return null;
                }

                var userIndoorDistances = members.ToDictionary(
                    member => member.User,
                    member =>
                    {
                        // A member with no entry, or with a null entry, counts as 0.0 meters, so
                        // everyone is still ranked.
                        if (!usersIndoorStatistics.UserStats.ContainsKey(member.User.FirebaseUid))
                        {
                            return 0.0;
                        }

                        return usersIndoorStatistics.UserStats[member.User.FirebaseUid]?.DistanceMeters ?? 0.0;
                    });

                var userOutdoorDistances = members.ToDictionary(
                    member => member.User,
                    member =>
                    {
                        if (!userOutdoorStatistics.UserStats.ContainsKey(member.User.FirebaseUid))
                        {
                            return 0.0;
                        }

                        return userOutdoorStatistics.UserStats[member.User.FirebaseUid]?.DistanceMeters ?? 0.0;
                    });

                // Combine distances from both indoor and outdoor rides
                var userDistances = members.ToDictionary(
                    member => member.User,
                    member => userIndoorDistances[member.User] + userOutdoorDistances[member.User]);

                // Sort by distance and take top N
                var topUsers = userDistances
                    .OrderByDescending(kvp => kvp.Value)
                    .Take(topCount)
                    .Select(kvp => kvp.Key)
                    .ToList();

                var result = new List<ClubLeaderboardWidgetItemData>();
                // OrderByDescending is stable, so tied members keep their order from members. For
                // example, A with 12000 indoor and 3000 outdoor meters (15000 total) gets rank 1
                // ahead of B with 9000. A topCount of zero or less yields an empty list.
                for (var i = 0; i < topUsers.Count; i++)
                {
                    var user = topUsers[i];
                    var distance = userDistances[user];

                    var rank = i + 1;

                    result.Add(new ClubLeaderboardWidgetItemData(
                        rank,
                        user.FirebaseUid,
                        user.Username,
                        distance,
                        user.FirebaseUid == currentUserFirebaseUid));
                }

                return result;
            }
            catch (OperationCanceledException ex) when (ct.IsCancellationRequested)
            {
                // Only cancellation that the caller requested propagates. Any other
                // OperationCanceledException falls through to the general catch and returns null.
                Log.Debug(ex, "Get club leaderboard widget list cancelled");
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get club leaderboard widget list");
                return null;
            }
        }

        /// <summary>
        /// Returns a row for every member, sorted by sortingParameter. It has the same null-return
        /// rules as the widget builder.
        /// </summary>
        public async Task<List<ClubLeaderboardScreenItemData>> GetClubLeaderboardScreenList(
            List<GroupUserData> members,
            SortingParameter sortingParameter,
            System.Threading.CancellationToken ct = default)
        {
            if (members == null || members.Count == 0)
            {
                Log.Warn("No members provided to get leaderboard");
                return null;
            }

            try
            {
                await Awaitable.BackgroundThreadAsync();

                var now = DateTime.UtcNow;
                var weekStart = this.GetWeekStartDate(now);
                var userIds = members.Select(m => m.User.FirebaseUid).ToList();

                // Fetch statistics for all users
                var usersIndoorStatistics = await this.userClient.GetUsersStatisticsAsync(weekStart, now, userIds, ActivityType.Indoor, ct);
                var userOutdoorStatistics = await this.userClient.GetUsersStatisticsAsync(weekStart, now, userIds, ActivityType.Outdoor, ct);

                if (usersIndoorStatistics?.UserStats == null || userOutdoorStatistics?.UserStats == null)
                {
                    Log.Warn("Failed to get user statistics for leaderboard");
                    return null;
                }

                // Merges the two responses into one entry per user ID, adding distance, ascent and
                // duration, with missing or null sides counted as 0. For example, 5000 indoor and
                // 7000 outdoor meters give 12000. Duplicate user IDs make ToDictionary throw,
                // which ends in the general catch.
                var userStatistics = new UserStatistics
                {
                    UserStats = userIds.ToDictionary(
                        userId => userId,
                        userId =>
                        {
                            var indoor = usersIndoorStatistics.UserStats.TryGetValue(userId, out var indoorItem) ? indoorItem : null;
                            var outdoor = userOutdoorStatistics.UserStats.TryGetValue(userId, out var outdoorItem) ? outdoorItem : null;

                            return new UserStatistics
                            {
                                DistanceMeters = (indoor?.DistanceMeters ?? 0) + (outdoor?.DistanceMeters ?? 0),
                                AscendedMeters = (indoor?.AscendedMeters ?? 0) + (outdoor?.AscendedMeters ?? 0),
                                DurationSeconds = (indoor?.DurationSeconds ?? 0) + (outdoor?.DurationSeconds ?? 0)
                            };
                        })
                };

                // Both tasks are started before either is awaited, so the friend list and the
                // profile are fetched at the same time.
                var allFriendsTask = this.GetAllFriendsListAsync(ct);
                var currentUserTask = this.GetCurrentUserProfile();

                var allFriendsList = await allFriendsTask;
                var currentUser = await currentUserTask;

                var currentUserFirebaseUid = currentUser?.FirebaseUid;
                // The friend helper returns an empty list on ordinary failure, so rows then simply
                // have IsFriend false.
                var allFriendIds = new HashSet<string>(allFriendsList.Select(f => f.FirebaseUid));

                var listItems = new List<ClubLeaderboardScreenItemData>();
                for (var i = 0; i < members.Count; i++)
                {
                    var member = members[i];

                    // Total distance, elevation and duration come from the merged entry. The
                    // per-type distances on the next lines are read again from the raw responses
                    // so each column can be sorted separately.
                    var stats = userStatistics.UserStats.TryGetValue(member.User.FirebaseUid, out var s) ? s : null;
                    var distance = stats?.DistanceMeters ?? 0;
                    var elevation = stats?.AscendedMeters ?? 0;
                    var indoorDistance = usersIndoorStatistics.UserStats.TryGetValue(member.User.FirebaseUid, out var indoorStat) ? indoorStat?.DistanceMeters ?? 0 : 0;
                    var outdoorDistance = userOutdoorStatistics.UserStats.TryGetValue(member.User.FirebaseUid, out var outdoorStat) ? outdoorStat?.DistanceMeters ?? 0 : 0;
                    var duration = stats?.DurationSeconds ?? 0;
                    var isCurrentUser = member.User.FirebaseUid == currentUserFirebaseUid;
                    var isFriend = allFriendIds.Contains(member.User.FirebaseUid);

                    listItems.Add(new ClubLeaderboardScreenItemData(
                        0, // position is set later in the sorting method
                        member.User.ProfileImageUrl,
                        member.User.FirebaseUid,
                        member.User.Username,
                        distance,
                        elevation,
                        indoorDistance,
                        outdoorDistance,
                        duration,
                        member.JoinedAt,
                        isCurrentUser,
                        isFriend,
                        member.User.CountryCode));
                }

                // Sorting also replaces the placeholder position 0 with real ranks.
                listItems = this.SortLeaderboardList(listItems, sortingParameter);

                return listItems;
            }
            catch (OperationCanceledException ex) when (ct.IsCancellationRequested)
            {
                Log.Debug(ex, "Get club leaderboard screen list cancelled");
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get club leaderboard screen list");
                return null;
            }
        }

        /// <summary>
        /// Sorts metric columns from highest to lowest and MemberSince from earliest JoinedAt to
        /// latest, so the longest-standing members come first. Stable ordering keeps ties in their
        /// incoming order. An unhandled value keeps the incoming order, and in that case items is
        /// the caller's own list, so the renumbering loop overwrites the caller's entries in place.
        /// Every other case works on a new list.
        /// </summary>
        public List<ClubLeaderboardScreenItemData> SortLeaderboardList(List<ClubLeaderboardScreenItemData> list, SortingParameter sortingParameter)
        {
            List<ClubLeaderboardScreenItemData> items;

            switch (sortingParameter)
            {
                case SortingParameter.Distance:
                    items = list.OrderByDescending(item => item.DistanceMeters).ToList();
                    break;
                case SortingParameter.ElevationGain:
                    items = list.OrderByDescending(item => item.AscendedMeters).ToList();
                    break;
                case SortingParameter.Indoor:
                    items = list.OrderByDescending(item => item.IndoorDistanceMeters).ToList();
                    break;
                case SortingParameter.Outdoor:
                    items = list.OrderByDescending(item => item.OutdoorDistanceMeters).ToList();
                    break;
                case SortingParameter.ActiveTime:
                    items = list.OrderByDescending(item => item.DurationSeconds).ToList();
                    break;
                case SortingParameter.MemberSince:
                    items = list.OrderBy(item => item.JoinedAt).ToList();
                    break;
                default:
                    items = list;
                    break;
            }

            // recalc positions
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Each row is rebuilt with position i + 1 and every other field copied, so
                // positions always run 1..Count in the final order.
                items[i] = new ClubLeaderboardScreenItemData(
                    i + 1,
                    item.ProfileImageUrl,
                    item.UserId,
                    item.UserName,
                    item.DistanceMeters,
                    item.AscendedMeters,
                    item.IndoorDistanceMeters,
                    item.OutdoorDistanceMeters,
                    item.DurationSeconds,
                    item.JoinedAt,
                    item.IsCurrentUser,
                    item.IsFriend,
                    item.CountryCode);
            }

            return items;
        }

        /// <summary>
        /// Any exception is logged and turned into null, and no cancellation token is passed
        /// through. Callers treat null as the case where no row belongs to the current user.
        /// </summary>
        private async Task<IUserProfile> GetCurrentUserProfile()
        {
            try
            {
                var profile = await this.userProfileManager.GetUserAsync();
                return profile;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to get current user profile");
                return null;
            }
        }

        /// <summary>
        /// Rethrows cancellation only when the caller's token requested it. Every other failure
        /// becomes an empty list, so the leaderboard still builds without friend flags.
        /// </summary>
        private async Task<List<FriendData>> GetAllFriendsListAsync(System.Threading.CancellationToken ct)
        {
            try
            {
                var friends = await this.friendManager.GetAllFriendsAsync(ct);
                return friends;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to get friends list");
                return new List<FriendData>();
            }
        }

        /// <summary>
        /// Returns midnight of the most recent Monday, or today if today is Monday, keeping the
        /// input's DateTime kind.
        /// </summary>
        private DateTime GetWeekStartDate(DateTime now)
        {
            var dayOfWeek = (int)now.DayOfWeek; // Sunday = 0, Monday = 1, ..., Saturday = 6

            // Convert to Monday-based week (Monday = 0, Tuesday = 1, ..., Sunday = 6)
            var mondayBasedDayOfWeek = (dayOfWeek - 1 + 7) % 7;

            // Calculate days back to Monday
            var daysToMonday = mondayBasedDayOfWeek;

            return now.Date.AddDays(-daysToMonday);
        }

        /// <summary>
        /// Serves two roles. The outer instance only holds UserStats keyed by user ID, and each
        /// value holds one user's summed distance, ascent and duration.
        /// </summary>
        private class UserStatistics
        {
            public Dictionary<string, UserStatistics> UserStats { get; internal set; }
            public double DistanceMeters { get; set; }
            public double AscendedMeters { get; set; }
            public double DurationSeconds { get; set; }
        }

        /// <summary>
        /// Logs success by user ID. Unlike the leaderboard builders it never hides a failure:
        /// cancellation of any origin is rethrown without logging, and every other exception is
        /// logged as a warning and then rethrown to the caller.
        /// </summary>
        public async Task SendFriendRequestAsync(string userId, System.Threading.CancellationToken ct = default)
        {
            try
            {
                await this.friendManager.SendFriendRequestAsync(userId, ct);
                Log.Info("Friend request sent to user {UserId}", userId);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to send friend request to user {UserId}", userId);
                throw;
            }
        }
    }
}
