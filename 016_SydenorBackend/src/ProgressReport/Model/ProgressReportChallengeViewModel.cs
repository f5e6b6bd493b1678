/*
 * Builds the report entry for one challenge by projecting each segment's state after the ride from
 * totals over the ride's activities, and keeps the pre-ride segments alongside. Distance and time
 * segments add the summed distance and moving time. Route and workout segments complete when their
 * id is among the ride's completed ids. Progress before and after the ride comes from GetProgress,
 * and their difference gives ProgressGained.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Challenge.Models;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportChallengeViewModel
    {
        public string Title { get; }
        public string BadgeUrl { get; }
        public IReadOnlyList<ChallengeSegmentItem> Segments { get; }
        public IReadOnlyList<ChallengeSegmentItem> SegmentsBefore { get; }
        public float? ProgressGained { get; }
        public int? SegmentsCompletedInRide { get; }
        /// <summary>
        /// Null values count as no progress.
        /// </summary>
        public bool HasProgressInRide =>
            ProgressGained is > 0 ||
            SegmentsCompletedInRide is > 0;
        public bool HasSegments => Segments is { Count: > 0 };

        public bool HasProgressableSegments =>
            HasSegments && Segments.All(x => x.IsProgressable());

        public float Progress { get; }

        public ProgressReportChallengeViewModel(ChallengeContractData challenge, IReadOnlyList<ProgressReportActivity> activities)
        {
            Title = challenge.Title;
            BadgeUrl = challenge.Logo;

            var segments = challenge.ChallengeSegments ?? new List<ChallengeContractSegmentItemData>();
            var segmentsBefore = segments.Select(s => new ChallengeSegmentItem(s)).ToList();
            SegmentsBefore = segmentsBefore;

            var distance = activities.DistanceMeters();
            var movingTime = activities.MovingTimeSeconds();
            var completedRouteIds = activities.CompletedRouteIds();
            var completedWorkoutIds = activities.CompletedWorkoutIds();

            // For a challenge the user has already completed, the pre-ride list is reused, so
            // progress gained and newly finished segments both come out 0.
            Segments = challenge.UserStatus == SoldeTia.Bff.Model.Response.ChallengeContractUserStatus.Completed
                ? (IReadOnlyList<ChallengeSegmentItem>)segmentsBefore
                : segments.Select(s => new ChallengeSegmentItem(AfterTheRide(s, distance, movingTime,
                    completedRouteIds, completedWorkoutIds))).ToList();
            Progress = GetProgress(Segments);
            // Example: with 4 non-progressable segments, 2 finished before and 3 after, Progress
            // is 0.75 and ProgressGained is 0.25.
            ProgressGained = Progress - GetProgress(segmentsBefore);
            SegmentsCompletedInRide =
                Segments.Count(s => s.Finished) - segmentsBefore.Count(s => s.Finished);
        }

        private static ChallengeContractSegmentItemData AfterTheRide(
            ChallengeContractSegmentItemData segment,
            double distance,
            double movingTime,
            IReadOnlyList<int> completedRouteIds,
            IReadOnlyList<int> completedWorkoutIds)
        {
            // The changes below go to the clone, not to segment itself; segment types not listed
            // keep the cloned values.
            var simulated = segment.Clone();
            switch (segment.ContractSegmentType)
            {
                case SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Distance:
                    Add(simulated, distance);
                    break;
                case SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Time:
                    Add(simulated, movingTime);
                    break;
                case SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Route:
                    // IsCompleted is only ever raised here, so a segment that was already complete
                    // stays complete.
                    simulated.IsCompleted |= completedRouteIds.Contains(segment.RouteId ?? 0);
                    break;
                case SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Workout:
                    simulated.IsCompleted |= completedWorkoutIds.Contains(segment.WorkoutId ?? 0);
                    break;
            }

            return simulated;
        }

        private static void Add(ChallengeContractSegmentItemData segment, double increment)
        {
            // Example: Value 1000 plus 2500.7 gives 3500.7, stored as 3500, while completion
            // compares the untruncated 3500.7 to Target. A missing or non-positive Target never
            // completes by value.
            var value = (segment.Value ?? 0) + increment;
            segment.Value = (int)value;
            segment.IsCompleted |= segment.IsCompleted ||
                                   (segment.Target is > 0 && value >= segment.Target);
        }

        private static float GetProgress(IReadOnlyList<ChallengeSegmentItem> segments)
        {
            // An empty list gives 0. If every segment is progressable, the mean of their own
            // progress is used; otherwise the share finished, so 1 of 4 gives 0.25.
            if (segments.Count == 0)
                return 0f;
            return segments.All(x => x.IsProgressable())
                ? segments.Average(s => s.GetProgress())
                : (float)segments.Count(x => x.Finished) / segments.Count;
        }
    }
}
