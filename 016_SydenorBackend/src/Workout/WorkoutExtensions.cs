/*
 * Extension helpers over workout segments and segment types. They find the segment with the
 * largest or smallest value in a list, give display limits and unit formatters for each type, and
 * convert between watts and each type's own unit: watts, watts per kilogram, or percent of FTP.
 * The conversions take weight and FTP as doubles and share one failure rule: an unsupported type
 * is logged and yields 0, while a zero weight or FTP that the type needs throws
 * ArgumentOutOfRangeException to the caller. The free-ride and max-visual helpers build on those
 * conversions.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Workout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NLog;
    using WorkoutContractData = SoldeTia.Bff.Model.Response.WorkoutContractData;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Utils;
    using UnityEngine;

    public static class WorkoutExtensions
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Free-ride slope to watts factor: watts = FTP × slope percent × 0.02. A 5% slope at an
        /// FTP of 200 W gives 20 W, so each slope percent adds 2% of FTP.
        /// </summary>
        private const float SlopeToFtpWatts = 0.02f;

        /// <summary>
        /// Returns the segment itself rather than its index; a null or empty list throws
        /// ArgumentException from GetMaximumSegmentIndex.
        /// </summary>
        public static WorkoutSegment GetMaximumSegment(this IReadOnlyList<WorkoutSegment> segments, Func<WorkoutSegment, float> valueFunc)
        {
            var index = GetMaximumSegmentIndex(segments, valueFunc);
            return segments[index];
        }

        /// <summary>
        /// Linear scan that keeps the first index holding the largest value; the comparison is
        /// strict, so on a tie the earlier segment wins (values 3, 7, 7 give index 1).
        /// </summary>
        private static int GetMaximumSegmentIndex(this IReadOnlyList<WorkoutSegment> segments, Func<WorkoutSegment, float> valueFunc)
        {
            if (segments == null || segments.Count == 0)
            {
                throw new ArgumentException("Workout must contain at least one segment.");
            }

            // Seeding with float.MinValue lets the first segment with any finite value replace the
            // seed.
            var maxValue = float.MinValue;
            var maxSegmentIndex = -1;

            for (var i = 0; i < segments.Count; i++)
            {
                var segment = segments[i];
                var value = valueFunc(segment);
                if (value > maxValue)
                {
                    maxSegmentIndex = i;
                    maxValue = value;
                }
            }

            return maxSegmentIndex;
        }

        /// <summary>
        /// Mirror of GetMaximumSegment: returns the segment with the smallest value, the earliest
        /// one on ties, and throws for a null or empty list.
        /// </summary>
        public static WorkoutSegment GetMinimumSegment(this IReadOnlyList<WorkoutSegment> segments, Func<WorkoutSegment, float> valueFunc)
        {
            var index = GetMinimumSegmentIndex(segments, valueFunc);
            return segments[index];
        }

        /// <summary>
        /// Midpoint of the secondary range: min 80 and max 100 give 90.
        /// </summary>
        public static float GetSecondaryValue(this WorkoutSegment segment) => (segment.SecondaryMax + segment.SecondaryMin) * 0.5f;

        private static int GetMinimumSegmentIndex(this IReadOnlyList<WorkoutSegment> segments, Func<WorkoutSegment, float> valueFunc)
        {
            if (segments == null || segments.Count == 0)
            {
                throw new ArgumentException("Workout must contain at least one segment.");
            }

            // Seeded with float.MaxValue so the first finite value replaces it.
            var minValue = float.MaxValue;
            var minSegmentIndex = -1;

            for (var i = 0; i < segments.Count; i++)
            {
                var segment = segments[i];
                var value = valueFunc(segment);
                if (value < minValue)
                {
                    minSegmentIndex = i;
                    minValue = value;
                }
            }

            return minSegmentIndex;
        }

        /// <summary>
        /// Upper limit for each segment type, in that type's own unit. Types without a case,
        /// Cadence among them, log a warning and get 200, the same as Ftp.
        /// </summary>
        public static float GetMaximumValue(this SegmentType workoutType)
        {
            switch (workoutType)
            {
                case SegmentType.Power:
                    return 1100;
                case SegmentType.PowerWeight:
                    return 12.0f;
                case SegmentType.Ftp:
                    return 200.0f;
                case SegmentType.Slope:
                    return 20.0f;
                default:
                    Log.Warn("Max value for this segment type ({WorkoutType}) not defined.", workoutType);
                    return 200.0f;
            }
        }

        /// <summary>
        /// Picks the Units formatter matching each segment type; unlike GetMaximumValue it has a
        /// Cadence case. Any other type logs a warning and falls back to the meters formatter.
        /// </summary>
        public static UnitsFormatter GetUnitFormatter(this SegmentType workoutType)
        {
            switch (workoutType)
            {
                case SegmentType.Power:
                    return Units.WattsFormatter;
                case SegmentType.PowerWeight:
                    return Units.WattKgFormatter;
                case SegmentType.Ftp:
                    return Units.FtpFormatter;
                case SegmentType.Slope:
                    return Units.SlopeFormatter;
                case SegmentType.Cadence:
                    return Units.CadenceFormatter;
                default:
                    Log.Warn("Formatter for this segment type ({WorkoutType}) not defined.", workoutType);
                    return Units.MetersFormatter;
            }
        }

        /// <summary>
        /// Returns the workout value in watts.
        /// </summary>
        /// <param name="segmentType">Type of the workout.</param>
        /// <param name="power">Power in watts.</param>
        /// <param name="weight">The weight of the user.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns></returns>
        public static float ConvertWattsToWorkoutUnits(this SegmentType segmentType, double power, double weight = 0, double ftp = 0)
        {
            try
            {
                // Watts to the type's unit: 250 W stays 250 for Power, becomes 250 / 75 ≈ 3.33 for
                // PowerWeight at 75 kg, and becomes 100 × 250 / 200 = 125 for Ftp at an FTP of 200
                // W. The when-guards keep a zero weight or FTP from being used as a divisor and
                // throw ArgumentOutOfRangeException instead.
                return segmentType switch
                {
                    SegmentType.Power => (float)power,
                    SegmentType.PowerWeight when weight != 0 => (float)(power / weight),
                    SegmentType.PowerWeight => throw new ArgumentOutOfRangeException(nameof(weight)),
                    SegmentType.Ftp when ftp != 0 => (float)(100 * (power / ftp)),
                    SegmentType.Ftp => throw new ArgumentOutOfRangeException(nameof(ftp)),
                    _ => throw new NotImplementedException(nameof(segmentType)),
                };
            }
            catch (NotImplementedException e)
            {
                // Only the NotImplementedException from unsupported types such as Slope or Cadence
                // is caught here and becomes 0; the ArgumentOutOfRangeException arms escape to the
                // caller.
                Log.Warn(e, "Couldn't convert power {SegmentPower} to segment of type {SegmentType}", power, segmentType);
                return 0;
            }
        }

        /// <summary>
        /// Retrieves the workout value converted to watts.
        /// </summary>
        /// <param name="segmentType">Type of the workout.</param>
        /// <param name="value">Value expressed in the segment type unit.</param>
        /// <param name="weight">The weight of the user.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns></returns>
        public static float ConvertWorkoutUnitsToWatts(this SegmentType segmentType, double value, double weight = 0, double ftp = 0)
        {
            try
            {
                // Inverse of ConvertWattsToWorkoutUnits: 3.33 W/kg at 75 kg is about 250 W, and
                // 125 (percent) at an FTP of 200 W is 125 × 200 / 100 = 250 W. Weight and FTP are
                // only multiplied here, yet zero is still rejected for the type that needs it.
                return segmentType switch
                {
                    SegmentType.Power => (float)value,
                    SegmentType.PowerWeight when weight != 0 => (float)(value * weight),
                    SegmentType.PowerWeight => throw new ArgumentOutOfRangeException(nameof(weight)),
                    SegmentType.Ftp when ftp != 0 => (float)(value * ftp / 100.0),
                    SegmentType.Ftp => throw new ArgumentOutOfRangeException(nameof(ftp)),
                    _ => throw new NotImplementedException(nameof(segmentType))
                };
            }
            catch (NotImplementedException e)
            {
                // Unsupported types are logged at error level, not at warn level as in the reverse
                // conversion, and return 0 watts.
                Log.Error(e, "Couldn't convert segment of type {SegmentType} and value {SegmentValue} to watts", segmentType, value);
                return 0;
            }
        }

        /// <summary>
        /// Returns the slope in workout units, based on the FTP.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="weight">The weight of the user.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns></returns>
        public static float FreeSlopeAsWorkoutUnits(this WorkoutSegment segment, double ftp = 0, double weight = 0)
        {
            try
            {
                // A segment that is not free-ride throws an ArgumentException that the catch below
                // does not handle, so it reaches the caller.
                if (segment.IntervalType != IntervalType.FreeRide)
                {
                    throw new ArgumentException("Segment is not a FreeRide segment", nameof(segment.IntervalType));
                }

                // Every arm starts from the free-ride watts, FTP × slope percent × 0.02. A 5%
                // slope at FTP 200 gives 20 W for Power, 20 / 80 = 0.25 W/kg for PowerWeight at 80
                // kg, and 100 × 5 × 0.02 = 10 for Ftp, where the FTP value cancels out and is only
                // checked for being nonzero. The Power arm has no FTP guard and returns 0 when FTP
                // is 0.
                return segment.PrimaryType switch
                {
                    SegmentType.Power => (float)ftp * segment.FreeRideSegmentSlopePercent * SlopeToFtpWatts,
                    SegmentType.PowerWeight when weight != 0 => (float)(ftp * segment.FreeRideSegmentSlopePercent * SlopeToFtpWatts / weight),
                    SegmentType.PowerWeight => throw new ArgumentOutOfRangeException(nameof(weight)),
                    SegmentType.Ftp when ftp != 0 => 100 * segment.FreeRideSegmentSlopePercent * SlopeToFtpWatts,
                    SegmentType.Ftp => throw new ArgumentOutOfRangeException(nameof(ftp)),
                    _ => throw new NotImplementedException(nameof(segment.PrimaryType))
                };
            }
            catch (NotImplementedException e)
            {
                // Unsupported primary types log a warning and yield 0.
                Log.Warn(e, "Couldn't convert workout's free-ride slope to segment of type {SegmentType}", segment.PrimaryType);
                return 0;
            }
        }

        /// <summary>
        /// Returns the slope in Watts, based on the FTP.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns></returns>
        public static float FreeSlopeAsWatts(this WorkoutSegment segment, double ftp = 0)
        {
            try
            {
                if (segment.IntervalType != IntervalType.FreeRide)
                {
                    // Unlike FreeSlopeAsWorkoutUnits, a segment that is not free-ride throws
                    // NotImplementedException here, which the catch below turns into a logged
                    // warning and a result of 0.
                    throw new NotImplementedException(nameof(segment.IntervalType));
                }

                // Ignores the primary type and weight; with the default ftp of 0 the result is 0.
                return (float)ftp * segment.FreeRideSegmentSlopePercent * SlopeToFtpWatts;
            }
            catch (NotImplementedException e)
            {
                Log.Warn(e, "Couldn't convert workout's free-ride slope to segment of type {SegmentType}", segment.PrimaryType);
                return 0;
            }
        }

        /// <summary>
        /// Returns the maximum visual value of a <see cref="WorkoutSegment"/>.
        /// The resulting value is expressed in the segment's values units's - kJ, W/kg, FTP, Watts, Slope, Gradient.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="weight">The weight of the user.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns>A value in kJ, W/kg, FTP, Watts, Slope, Gradient.</returns>
        public static float MaxVisualValueInWorkoutUnits(this WorkoutSegment segment, double ftp = 0, double weight = 0)
        {
            // Picks the segment's highest displayed value in its own unit: the converted free-ride
            // slope, the larger end of a ramp (start 150, end 250 gives 250), or the single
            // primary value for any other interval type.
            switch (segment.IntervalType)
            {
                case IntervalType.FreeRide:
                    return segment.FreeSlopeAsWorkoutUnits(ftp, weight);
                case IntervalType.Ramp:
                    return Mathf.Max(segment.PrimaryStartValue, segment.PrimaryEndValue);
                default:
                    return segment.PrimaryValue;
            }
        }

        /// <summary>
        /// Returns the maximum visual value of a <see cref="WorkoutSegment"/>.
        /// The resulting value is expressed in watts.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="weight">The weight of the user.</param>
        /// <param name="ftp">FTP in watts.</param>
        /// <returns>A value in Watts.</returns>
        public static float MaxVisualValueInWatts(this WorkoutSegment segment, double ftp = 0, double weight = 0)
        {
            // Same choice as MaxVisualValueInWorkoutUnits but in watts. Free-ride segments go
            // through FreeSlopeAsWatts, which ignores weight. The other cases convert the primary
            // value with ConvertWorkoutUnitsToWatts, so a zero weight or FTP for a type that needs
            // it throws from there.
            switch (segment.IntervalType)
            {
                case IntervalType.FreeRide:
                    return segment.FreeSlopeAsWatts(ftp);
                case IntervalType.Ramp:
                    return segment.PrimaryType.ConvertWorkoutUnitsToWatts(Mathf.Max(segment.PrimaryStartValue, segment.PrimaryEndValue), weight, ftp);
                default:
                    return segment.PrimaryType.ConvertWorkoutUnitsToWatts(segment.PrimaryValue, weight, ftp);
            }
        }

        /// <summary>
        /// Colours a segment by its primary value, not the ramp maximum, taking the Color of the
        /// zone FtpZoneInfo returns for that value, the given FTP and weight, and the segment's
        /// primary type.
        /// </summary>
        public static Color GetColor(this  WorkoutSegment me, double ftp, double weight)
        => FtpZoneInfo.GetSegmentZone(me.PrimaryValue, (float) ftp, weight, me.PrimaryType).Color;

        /// <summary>
        /// Materializes one WorkoutOverview per contract, keeping input order.
        /// </summary>
        public static List<WorkoutOverview> ToOverviewsList(this IEnumerable<WorkoutContractData> workouts)
        {
            return workouts.Select(w => new WorkoutOverview(w)).ToList();
        }

        public static bool ShouldShowSaveFtpResult(this WorkoutDetail workout, ActivitySummaryFtpTestViewModel ftpTestResult)
        {
            // The property pattern also rejects a null result, so only a completed result on an
            // FTP test workout returns true.
            return workout.IsFtpTest && ftpTestResult is {IsCompleted: true};
        }
    }
}
