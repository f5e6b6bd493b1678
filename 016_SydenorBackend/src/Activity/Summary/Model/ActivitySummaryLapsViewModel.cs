/*
 * Assembles the laps table for an activity: one summary row from activity-wide totals and stats,
 * plus one row per lap. Without a workout, each lap gets no zone and no score. With a workout,
 * laps are paired by position with workout intervals and execution segments. FTP test activities
 * show no execution scores and have their lap list capped.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Training;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryLapsViewModel
    {
        /// <summary>
        /// This cap applies only to FTP test activities; other activity types keep every lap.
        /// </summary>
        private const int MaxLapsToShow = 100;
        
        public ActivitySummaryLapViewModel Summary { get; }
        public IReadOnlyList<ActivitySummaryLapViewModel> Laps { get; }
        public bool HasWorkoutExecution => Summary.HasWorkoutExecution;

        public ActivitySummaryLapsViewModel(ITrainingActivity activity, WorkoutDetail workout = null)
        {
            // A null lap collection becomes empty, so both paths produce an empty Laps list
            // instead of failing.
            var laps = activity.Laps?.ToList() ?? new List<Lap>();

            var timeseriesStats = activity.TimeseriesStats;
            var executionData = activity.WorkoutExecutionData;

            // These averages come from the activity-wide timeseries stats rather than from a
            // window, and each missing attribute becomes NaN so the row hides it.
            Summary = new ActivitySummaryLapViewModel(
                title: Translation.I18n.Get("ActivitySummaryLapsSummaryTitle"),
                duration: activity.ElapsedTimeInSeconds,
                distance: activity.ElapsedDistanceInMeters,
                avgPower: timeseriesStats.TryGetValue(SydenorAttribute.Power, out var powerStats) ? powerStats.Avg : double.NaN,
                avgHeartRate: timeseriesStats.TryGetValue(SydenorAttribute.HeartRate, out var heartRateStats) ? heartRateStats.Avg : double.NaN,
                avgCadence: timeseriesStats.TryGetValue(SydenorAttribute.Cadence, out var cadenceStats) ? cadenceStats.Avg : double.NaN,
                workoutExecution: activity.ActivityType is ActivityTrainingType.WorkoutFtpTest
                    ? double.NaN
                    : executionData?.TotalScorePercentage ?? double.NaN);

            IEnumerable<Lap> filteredLaps = laps;
            if (activity.ActivityType is ActivityTrainingType.WorkoutFtpTest)
            {
                filteredLaps = laps.Take(MaxLapsToShow);
            }

            var lapsList = filteredLaps.ToList();
            
            var userWeight = activity.UserSnapshot.WeightInKg;
            var userFtp = (float)activity.UserSnapshot.Ftp;

            if (workout is null)
            {
                Laps = SetLapsForRouteRide(lapsList, activity);
            }
            else
            {
                Laps = SetLapsForWorkoutRide(lapsList, activity, workout, userWeight, userFtp);
            }
        }

        private static List<ActivitySummaryLapViewModel> SetLapsForRouteRide(IEnumerable<Lap> laps,
            ITrainingActivity activity)
        {
            return laps.Select(lap =>
            {
                return new ActivitySummaryLapViewModel(lap, activity.Timeseries, null, double.NaN);
            }).ToList();
        }

        private static List<ActivitySummaryLapViewModel> SetLapsForWorkoutRide(IEnumerable<Lap> laps,
            ITrainingActivity activity,
            WorkoutDetail workout,
            double weight,
            float ftp)
        {
            var segments = activity.WorkoutExecutionData?.Segments;
            
            // The lap at position i takes workout.Intervals[i] and, when execution data exists,
            // segment i, so laps, intervals and segments must line up one to one in the same
            // order.
            return laps.Select((lap, index) =>
                {
                    var segment = workout.Intervals[index];
                    // Ramp intervals get no zone; every other interval gets one from its primary
                    // target and type, the user's FTP and the user's weight.
                    var ftpZoneInfo = segment.IntervalType is IntervalType.Ramp
                        ? null
                        : FtpZoneInfo.GetSegmentZone(segment.PrimaryValue, ftp, weight, segment.PrimaryType);
                    // With no execution data, or on an FTP test, the lap score is NaN and the row
                    // shows no execution.
                    var executionScore = activity.ActivityType is ActivityTrainingType.WorkoutFtpTest || segments is null
                        ? double.NaN
                        : segments[index].ScorePercentage;
                    
                    return new ActivitySummaryLapViewModel(lap, activity.Timeseries, ftpZoneInfo, executionScore, segment.IntervalType is IntervalType.FreeRide);
                })
                .ToList();
        }
    }
}
