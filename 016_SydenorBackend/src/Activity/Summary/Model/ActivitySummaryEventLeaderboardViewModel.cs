/*
 * Builds the event leaderboard for an activity summary from the riders' finish results. The list
 * view model sorts the results by time, wraps the first five in entry view models and, if the
 * current user is not among them, appends the user's own entry at the end. Each entry measures its
 * gap against the fastest rider and looks up a career level badge URL from its level index. When
 * there are no results, or the current user has none, RidersResults stays null and HasResults
 * reports false.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.User;
using PeldaRia.Utils;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryEventLeaderboardEntryViewModel
    {
        public string FirebaseUid { get; }
        public string Username { get; }
        public string AvatarUrl { get; }
        public string CareerLevelBadgeUrl { get; }
        public string CountryCode { get; }
        public UserGender Gender { get; }
        public System.TimeSpan EventResultTime { get; }
        public System.TimeSpan Gap { get; }
        public int Position { get; }
        public bool IsCurrentUser { get; }
        /// <summary>
        /// Entries start as non-friends and are only marked through SetAsFriend after construction.
        /// </summary>
        public bool IsFriend { get; private set; }
        /// <summary>
        /// Uses the Position supplied with the result, not the entry's place in the time-sorted
        /// list.
        /// </summary>
        public bool IsWinner => Position == 1;

        public ActivitySummaryEventLeaderboardEntryViewModel(UserEventFinishResult rider,
            UserEventFinishResult winner, string currentUserId,
            IReadOnlyList<CareerLevelData> levels
        )
        {
            FirebaseUid = rider.FirebaseUid;
            Username = rider.UserName;
            AvatarUrl = rider.UserAvatarUrl;
            CountryCode = rider.CountryCode;
            Gender = rider.Gender;
            EventResultTime = rider.Time;
            // The gap is this rider's time minus the winner's, so it is zero for the winner; e.g.
            // 1:02:30 against 1:00:00 gives 0:02:30.
            Gap = rider.Time.Subtract(winner.Time);
            IsCurrentUser = rider.FirebaseUid == currentUserId;
            Position = rider.Position;
            CareerLevelBadgeUrl = GetCareerLevelBadgeUrl(rider.CareerLevelIndex, levels);
        }
        public void SetAsFriend()
        {
            IsFriend = true;
        }

        private static string GetCareerLevelBadgeUrl(int levelIndex, IReadOnlyList<CareerLevelData> levels)
        {
            // An index outside the levels list gives no badge instead of throwing; e.g. index 7
            // with 5 levels returns null.
            var notFound = levelIndex < 0 || levelIndex >= levels.Count;
            if (notFound)
            {
                return null;
            }

            return levels[levelIndex]?.BadgeData?.Url;
        }
    }

    public class ActivitySummaryEventLeaderboardViewModel
    {
        private const int ShowOnlyTopRiders = 5;

        public IReadOnlyList<ActivitySummaryEventLeaderboardEntryViewModel> RidersResults { get; }

        public ActivitySummaryEventLeaderboardViewModel(
            string currentUserFirebaseUid,
            IReadOnlyList<UserEventFinishResult> riders,
            IReadOnlyList<CareerLevelData> levels
        )
        {
            if (riders.IsNullOrEmpty())
            {
                return;
            }

            // Without a result for the current user, no leaderboard is built at all.
            var currentUserResult = riders.FirstOrDefault(r => r.FirebaseUid == currentUserFirebaseUid);
            if (currentUserResult == null)
            {
                return;
            }

            // The first rider in this ordering is the winner that every gap is measured against.
            var riderResultsSorted = riders.OrderBy(r => r.Time).ToList();
            var raceWinner = riderResultsSorted.FirstOrDefault();

            var results = riderResultsSorted.Take(ShowOnlyTopRiders)
                .Select(r => new ActivitySummaryEventLeaderboardEntryViewModel(r, raceWinner,
                    currentUserResult.FirebaseUid, levels)
                ).ToList();

            // Appending the user after the top five lets them see their own place, so the list
            // holds six entries at most.
            var currentUserNotInResults = results.All(r => r.FirebaseUid != currentUserFirebaseUid);
            if (currentUserNotInResults)
            {
                var model = new ActivitySummaryEventLeaderboardEntryViewModel(currentUserResult, raceWinner,
                    currentUserResult.FirebaseUid, levels);

                results.Add(model);
            }

            RidersResults = results;
        }

        public bool HasResults => RidersResults?.Count > 0;
    }
}
