/*
 * Builds a route tile for a club challenge from a goal whose tile is a RouteTileViewModel, copying
 * the route's fields and taking the goal's experience as the reward. One constructor looks for a
 * lock by scanning the members' progress in the challenge detail, and the other receives the
 * locked item and the member who locked it. Both constructors fill lock fields only after
 * TrySetGoal succeeds, so a goal that is not a route leaves the route and lock fields at their
 * defaults. The analytics id is built from RouteId after those steps.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.ClubChallenge.Models
{
    public sealed class ClubChallengeRouteViewModel : BaseTileViewModel
    {
        public ClubChallengeRouteViewModel(ClubChallengeDetailData challengeDetailData,
            ClubChallengeGoalData goalData) : base(null, null)
        {
            ChallengeId = challengeDetailData.Id;
            Phase = challengeDetailData.Phase;

            // The lock search matches on RouteId, so it only runs once the route fields are set.
            if (TrySetGoal(goalData))
            {
                SetLockedByMember(challengeDetailData);
            }

            // This is set only by the detail-based constructor, and the other constructor leaves
            // it false.
            UserFinished = challengeDetailData.HasUserFinished();

            // Uses RouteId, which is "0" when the goal was not a route.
            Analytics = new TileAnalyticsData("route", RouteId.ToString());
        }

        /// <summary>
        /// The caller supplies the lock directly, so no member scan happens here.
        /// </summary>
        public ClubChallengeRouteViewModel(ClubChallengeGoalData goalData,
            ClubChallengeLockedItemData lockedItem,
            IPublicUserProfile lockedBy,
            string challengeId,
            ClubChallengePhase phase) : base(null, null)
        {
            ChallengeId = challengeId;
            Phase = phase;

            if (TrySetGoal(goalData))
            {
                SetLockedBy(lockedItem, lockedBy);
            }

            Analytics = new TileAnalyticsData("route", RouteId.ToString());
        }

        private bool TrySetGoal(ClubChallengeGoalData goalData)
        {
            // Both conditions must hold, the goal type is ROUTE and the tile is a
            // RouteTileViewModel. If either fails, nothing is copied.
            if (goalData.GoalType == ClubChallengeItemType.ROUTE &&
                goalData.Tile is RouteTileViewModel route)
            {
                RouteId = route.RouteId;
                Name = route.Name;
                Thumbnail = route.Thumbnail;
                DistanceMeters = route.DistanceMeters;
                AscendedMeters = route.AscendedMeters;
                CoinsForCompletion = route.CoinsForCompletion;
                EstimatedTime = route.EstimatedTime;
                SimplifiedGeometryPoints = route.SimplifiedGeometryPoints;
                // The reward comes from the goal's experience, not from the route's
                // CoinsForCompletion.
                Reward = goalData.Experience;
                return true;
            }

            return false;
        }

        private void SetLockedByMember(ClubChallengeDetailData challengeDetailData)
        {
            foreach (ClubChallengeMemberProgressData user in challengeDetailData.MembersProgress)
            {
                // Item ids are strings, so they are compared with the route id as text, for
                // example route 42 matches ItemId "42". Members with null LockedItems are skipped.
                ClubChallengeLockedItemData? lockedItem = user.LockedItems?.Find(match: x => x.ItemId == RouteId.ToString());
                // A lock counts only when the locking member also has a profile in the dictionary.
                // Otherwise the scan moves on to the next member.
                if (lockedItem != null && challengeDetailData.MembersProfilesDictionary.TryGetValue(user.FirebaseUid, out IPublicUserProfile profile))
                {
                    SetLockedBy(lockedItem, profile);
                    // The first member in MembersProgress order who holds a matching lock with a
                    // profile is used.
                    break;
                }
            }
        }

        private void SetLockedBy(ClubChallengeLockedItemData lockedItem, IPublicUserProfile lockedBy)
        {
            LockedByUserId = lockedBy.FirebaseUid;
            LockedByUserAvatarUrl = lockedBy.ProfileImageUrl;
            LockedByUserName = lockedBy.Username;
            // A completed locked item shows as COMPLETION, and an uncompleted one shows as LOCK.
            Completion = lockedItem.Completed ? RouteCompletion.COMPLETION : RouteCompletion.LOCK;
            // Seconds are converted to a TimeSpan, for example 90 becomes 1:30. A missing time
            // stays null.
            CompletionTime = lockedItem.CompletionTime is { } completionTime ? TimeSpan.FromSeconds(completionTime) : null;
        }

        public string ChallengeId { get; private set; }

        public int RouteId { get; private set; }

        public string Name { get; private set; }

        public string Thumbnail { get; private set; }

        public double DistanceMeters { get; private set; }

        public int AscendedMeters { get; private set; }

        public int CoinsForCompletion { get; private set; }

        public TimeSpan EstimatedTime { get; private set; }

        public TimeSpan? CompletionTime { get; private set; }

        public IReadOnlyList<RouteGeometryPointData>? SimplifiedGeometryPoints { get; private set; }

        public RouteCompletion Completion { get; private set; }

        /// <summary>
        /// The LockedBy fields stay unset when no lock is found or the goal is not a route.
        /// </summary>
        public string LockedByUserId { get; private set; }

        public string? LockedByUserAvatarUrl { get; private set; }

        public string LockedByUserName { get; private set; }

        public int Reward { get; private set; }

        public ClubChallengePhase Phase { get; private set; }

        public override ITileAnalyticsData Analytics { get; }

        public bool UserFinished { get; }
    }
}
