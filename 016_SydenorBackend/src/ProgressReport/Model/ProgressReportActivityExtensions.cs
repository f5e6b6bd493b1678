/*
 * Aggregates a sequence of ProgressReportActivity entries into the totals a progress report shows:
 * experience, training load, achievements, personal records, segment results, distance, moving
 * time, completed workouts and routes, and ride days. Each method is its own pass over the
 * sequence, so each call enumerates it again. Distance and moving-time values go through
 * FiniteOrZero. The ride and control-workout length rules share the two thresholds declared at the
 * top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.ProgressReport.Model
{
    public static class ProgressReportActivityExtensions
    {
        /// Minimum moving time (5 min) for a ride to count.
        public static readonly TimeSpan MinRideMovingTime = TimeSpan.FromMinutes(5);

        /// Minimum moving time (15 min) for a power or slope control workout to count
        /// as a completed workout.
        public static readonly TimeSpan MinControlWorkoutMovingTime = TimeSpan.FromMinutes(15);

        public static int ExperienceGained(this IEnumerable<ProgressReportActivity> activities)
        {
            // Experience is rounded per activity, not on the total, and activities without a
            // career session add 0.
            return activities.Sum(a => Sydenor.Backend.Career.CareerHelper.RoundExperience(a.CareerSession?.Experience ?? 0));
        }

        public static SoldeTia.Bff.Model.Response.TrainingInsightsContractData TrainingInsightsAfter(
            this IEnumerable<ProgressReportActivity> activities)
        {
            // Takes the last activity in sequence order that carries insights, skipping later ones
            // without them, and returns null when none has any.
            return activities.LastOrDefault(a => a.TrainingLoadPreview?.TrainingInsights != null)
                ?.TrainingLoadPreview.TrainingInsights;
        }

        /// Sum of ActivityTrainingLoad values across rides with a training load preview; null when none has one.
        public static int? RideTrainingLoad(this IEnumerable<ProgressReportActivity> activities)
        {
            var withPreview = activities
                .Where(a => a.TrainingLoadPreview != null)
                .ToList();
            // Returning null instead of 0 lets callers tell "no preview at all" apart from
            // previews whose loads sum to 0.
            if (withPreview.Count == 0)
                return null;
            return withPreview.Sum(a => a.TrainingLoadPreview.ActivityTrainingLoad);
        }

        public static IReadOnlyList<Sydenor.Backend.Achievement.CareerAchievementData> CompletedAchievements(
            this IEnumerable<ProgressReportActivity> activities)
        {
            // Flattens achievements from every career session and keeps the first occurrence of
            // each Id. GroupBy keeps groups in first-seen order, so the list follows activity
            // order.
            return activities
                .SelectMany(a => a.CareerSession?.CompletedAchievements ?? Array.Empty<Sydenor.Backend.Achievement.CareerAchievementData>())
                .GroupBy(a => a.Id)
                .Select(g => g.First())
                .ToList();
        }

        /// One best record per type, in the order the chosen records were set.
        public static IReadOnlyList<PersonalRecordItem> PersonalRecords(
            this IEnumerable<ProgressReportActivity> activities)
        {
            // Each record is tagged with its position in the flattened list. Each Type group keeps
            // the record with the lowest Period and, on a tie, the highest Value, and the winners
            // are re-sorted by position. Example: A(type X, period 2, idx 0), B(type X, period 1,
            // idx 1), C(type Y, idx 2) gives [B, C].
            return activities
                .SelectMany(a => a.PersonalRecords)
                .Select((record, index) => (record, index))
                .GroupBy(x => x.record.Type)
                .Select(g => g
                    .OrderBy(x => x.record.Period)
                    .ThenByDescending(x => x.record.Value)
                    .First())
                .OrderBy(x => x.index)
                .Select(x => x.record)
                .ToList();
        }

        public static IReadOnlyList<RouteSegmentResult> SegmentResults(this IEnumerable<ProgressReportActivity> activities)
        {
            return activities.SelectMany(a => a.SegmentResults).ToList();
        }

        public static double DistanceMeters(this IEnumerable<ProgressReportActivity> activities)
        {
            // Non-finite distances count as 0, so one bad reading cannot turn the whole sum into
            // NaN; MovingTimeSeconds below uses the same guard.
            return activities.Sum(a => FiniteOrZero(a.Activity.ElapsedDistanceInMeters));
        }

        public static double ElevationGainMeters(this IEnumerable<ProgressReportActivity> activities)
        {
            return activities.Sum(a => a.Activity.ElevationGainInMetres);
        }

        public static double MovingTimeSeconds(this IEnumerable<ProgressReportActivity> activities)
        {
            return activities.Sum(a => FiniteOrZero(a.Activity.MovingTimeInSeconds));
        }

        public static int CompletedWorkoutCount(this IEnumerable<ProgressReportActivity> activities)
        {
            // Only main activities count, not warm-ups or cool-downs; a power or slope control
            // workout counts with 15 minutes of moving time even if not flagged as completed.
            return activities.Count(a =>
                a.Activity.ActivityPhase == ActivityPhase.Normal &&
                (a.WorkoutCompleted || IsLongEnoughControlWorkout(a.Activity)));
        }

        public static IReadOnlyList<int> CompletedWorkoutIds(this IEnumerable<ProgressReportActivity> activities)
        {
            // Unlike CompletedWorkoutCount, this ignores activity phase and the control-workout
            // length rule. Only the WorkoutCompleted flag and a present WorkoutId matter, and a
            // workout done twice gives its id twice.
            return activities
                .Where(a => a.WorkoutCompleted && a.Activity.WorkoutId.HasValue)
                .Select(a => a.Activity.WorkoutId.Value)
                .ToList();
        }

        public static IReadOnlyList<int> CompletedRouteIds(this IEnumerable<ProgressReportActivity> activities)
        {
            // Only main-phase activities with a completed route contribute, and a route ridden
            // twice appears twice.
            return activities
                .Where(a => a.Activity.ActivityPhase == ActivityPhase.Normal &&
                            a.Activity.IsRouteCompleted())
                .Select(a => a.Activity.RouteId)
                .ToList();
        }

        public static bool HasLongEnoughActivity(this IEnumerable<ProgressReportActivity> activities)
        {
            return activities.Any(IsLongEnough);
        }

        public static IReadOnlyList<DateTime> RideDays(this IEnumerable<ProgressReportActivity> activities)
        {
            // Gives one entry per long-enough activity, as the start date in the machine's local
            // time zone, so two rides on the same day give that date twice.
            return activities.Where(IsLongEnough)
                .Select(a => a.Activity.StartTimeUtc.ToLocalTime().Date)
                .ToList();
        }

        private static bool IsLongEnough(ProgressReportActivity activity)
        {
            // The threshold is 300 seconds: exactly 300 s passes, and a NaN moving time becomes 0
            // and fails.
            return FiniteOrZero(activity.Activity.MovingTimeInSeconds) >= MinRideMovingTime.TotalSeconds;
        }

        private static bool IsLongEnoughControlWorkout(ITrainingActivity activity)
        {
            // Only the two control-workout types can qualify, at 900 seconds or more; any other
            // type returns false.
            switch (activity.ActivityType)
            {
                case ActivityTrainingType.PowerControlWorkout:
                case ActivityTrainingType.SlopeControlWorkout:
                    return FiniteOrZero(activity.MovingTimeInSeconds) >= MinControlWorkoutMovingTime.TotalSeconds;
                default:
                    return false;
            }
        }

        private static double FiniteOrZero(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value) ? 0 : value;
        }
    }
}
