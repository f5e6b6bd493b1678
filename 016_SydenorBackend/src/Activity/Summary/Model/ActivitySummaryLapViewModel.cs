/*
 * Builds one display row of the laps table from either a lap with per-second timeseries or from
 * averages that are already computed. The lap constructor cuts each attribute's buffer to the
 * lap's moving-time window and averages it. A NaN average or execution score marks the value as
 * absent, and the Has… properties report that to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    using Sydenor.Backend.Activity.Model.Upload;
    
    public class ActivitySummaryLapViewModel
    {
        public string Title { get; }
        public TimeSpan Duration { get; }
        public double DistanceInMeters { get; }
        public double AvgPower { get; }
        public double AvgHeartRate { get; }
        public double AvgCadence { get; }
        public double WorkoutExecution { get; }
        public bool HasAvgPower => !double.IsNaN(AvgPower);
        public bool HasAvgHeartRate => !double.IsNaN(AvgHeartRate);
        public bool HasAvgCadence => !double.IsNaN(AvgCadence);
        public bool IsFreeRideSegment { get; }
        public bool HasWorkoutExecution => !double.IsNaN(WorkoutExecution);
        /// <summary>
        /// NaN compares false, so with no execution score both flags are false; a score of 75 is
        /// great but not perfect, and 90 is both.
        /// </summary>
        public bool IsGreatExecution => WorkoutExecution >= 70d;
        public bool IsPerfectExecution => WorkoutExecution >= 88d;
        public FtpZoneInfo WorkoutSegmentZone { get; }

        public ActivitySummaryLapViewModel(Lap lap,
            IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries,
            FtpZoneInfo ftpZoneInfo = null,
            double executionScore = double.NaN,
            bool isFreeRideSegment = false)
        {
            Title = lap.Name;
            Duration = TimeSpan.FromSeconds(ActivityRoundingHelper.RoundDurationSeconds(lap.ElapsedTime));
            DistanceInMeters = lap.Distance;
            
            // Offsets are rounded half away from zero into buffer indices, which treats the buffer
            // as one sample per second of moving time; 12.5 becomes 13.
            int startOffsetIndex = (int)Math.Round(lap.StartOffsetMovingTime, MidpointRounding.AwayFromZero);
            int endOffsetIndex = (int)Math.Round(lap.EndOffsetMovingTime, MidpointRounding.AwayFromZero);

            AvgPower = GetWindowAverage(SydenorAttribute.Power, timeseries, startOffsetIndex, endOffsetIndex);
            // Heart rate and cadence drop zero samples before averaging, but power keeps them:
            // cadence [0, 90, 90] averages 90, while power [0, 200, 200] averages about 133.3.
            AvgHeartRate = GetWindowAverage(SydenorAttribute.HeartRate, timeseries, startOffsetIndex, endOffsetIndex, true);
            AvgCadence = GetWindowAverage(SydenorAttribute.Cadence, timeseries, startOffsetIndex, endOffsetIndex, true);
            WorkoutSegmentZone = ftpZoneInfo;
            WorkoutExecution = executionScore;

            IsFreeRideSegment = isFreeRideSegment;
        }

        /// <summary>
        /// Used for the whole-activity row: the zone stays null and the row is never a free-ride
        /// segment.
        /// </summary>
        public ActivitySummaryLapViewModel(string title,
            double duration,
            double distance,
            double avgPower,
            double avgHeartRate,
            double avgCadence,
            double workoutExecution = double.NaN)
        {
            Title = title;
            Duration = TimeSpan.FromSeconds(ActivityRoundingHelper.RoundDurationSeconds(duration));
            DistanceInMeters = distance;
            AvgPower = avgPower;
            AvgHeartRate = avgHeartRate;
            AvgCadence = avgCadence;
            WorkoutExecution = workoutExecution;
        }

        private static double GetWindowAverage(SydenorAttribute attr,
            IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries,
            int startIndex,
            int endIndex,
            bool excludeZeros = false)
        {
            if (!timeseries.TryGetValue(attr, out var buffer))
            {
                return double.NaN;
            }

            if (buffer is null || buffer.Count == 0)
            {
                return double.NaN;
            }

            // The window includes both ends, so start 10 and end 14 take five samples. When the
            // end reaches past the buffer, everything from the start is taken: start 90 and end
            // 120 on 100 samples take indices 90 to 99. NaN samples are dropped in every case.
            var values = buffer
                .Skip(startIndex)
                .Take(endIndex >= buffer.Count ? buffer.Count - startIndex : endIndex - startIndex + 1)
                .Where(value => !double.IsNaN(value));

            if (excludeZeros)
            {
                values = values.Where(value => value > 0);
            }

            // A missing or empty buffer gives NaN, but a window left with no usable samples gives
            // 0, so the matching Has… flag stays true in that case.
            return values.DefaultIfEmpty(0).Average();
        }
    }
}
