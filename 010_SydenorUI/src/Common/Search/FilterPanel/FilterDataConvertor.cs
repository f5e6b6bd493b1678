/*
 * Converts filter values between what is stored and what the user sees, and between values and
 * slider positions. Distances stored in meters are shown in kilometers or miles, and ascent in
 * meters is shown in meters or feet; each result is rounded half away from zero to an int. Slider
 * positions run from 0 to 1. The mapping is either linear between a min and a max, or piecewise
 * over an array of step values in which every step interval gets an equal share of the track.
 */
using System;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public static class FilterDataConvertor
    {
        public static string GetDistanceUnit(UnitSystem unitSystem)
        {
            // Any unit system other than Metric falls through to miles.
            return UnitFormatter.FormatUnit(unitSystem == UnitSystem.Metric ? Unit.Kilometer : Unit.Mile);
        }

        /// <summary>
        /// Null bounds stay null, so an open end of the range stays open; 2.5 becomes 3 and -2.5
        /// becomes -3.
        /// </summary>
        public static (int? min, int? max) ConvertDurationToData((float? min, float? max) values)
        {
            return (values.min.HasValue ? (int)Math.Round(values.min.Value, MidpointRounding.AwayFromZero) : null,
                values.max.HasValue ? (int)Math.Round(values.max.Value, MidpointRounding.AwayFromZero) : null);
        }

        public static string GetAscendedUnit(UnitSystem unitSystem)
        {
            return UnitFormatter.FormatUnit(unitSystem == UnitSystem.Metric ? Unit.Meter : Unit.Foot);
        }

        /// <summary>
        /// Example: 1500 m in Metric gives 1.5 km, which rounds to 2. Small distances can round to
        /// 0.
        /// </summary>
        public static int ConvertDistanceToUser(double meters, UnitSystem unitSystem)
        {
            var converted = UnitConverter.ConvertLength(meters, Unit.Meter,
                unitSystem == UnitSystem.Metric ? Unit.Kilometer : Unit.Mile);
            return (int)Math.Round(converted, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Inverse of ConvertDistanceToUser; 5 km in Metric gives 5000 m. The round trip loses the
        /// fraction dropped when the value was shown.
        /// </summary>
        public static int ConvertDistanceToData(double distance, UnitSystem unitSystem)
        {
            double converted = UnitConverter.ConvertLength(distance,
                unitSystem == UnitSystem.Metric ? Unit.Kilometer : Unit.Mile, Unit.Meter);
            return (int)Math.Round(converted, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// In Metric this converts meters to meters, so it only rounds the value.
        /// </summary>
        public static int ConvertAscendedToUser(double meters, UnitSystem unitSystem)
        {
            var converted = UnitConverter.ConvertLength(meters,
                Unit.Meter, unitSystem == UnitSystem.Metric ? Unit.Meter : Unit.Foot);
            return (int)Math.Round(converted, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Treats the input as meters in Metric and as feet otherwise, and returns whole meters.
        /// </summary>
        public static int ConvertAscendedToData(double meters, UnitSystem unitSystem)
        {
            var feet = UnitConverter.ConvertLength(meters, unitSystem == UnitSystem.Metric ? Unit.Meter : Unit.Foot,
                Unit.Meter);
            return (int)Math.Round(feet, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Example with steps [0, 10, 50, 100] and value 30: 30 falls in the third interval
        /// (10..50) at ratio 0.5. That interval spans 1/3..2/3 of the track, so the result is 0.5.
        /// Each interval gets the same share whatever its numeric width. The steps must be
        /// ascending.
        /// </summary>
        public static float ConvertToRelative(int[] stepValues, int value)
        {
            // An empty array throws here. With one step, every value returns 0 or 1 before the
            // loop runs.
            if (value <= stepValues[0])
            {
                return 0f;
            }

            if (value >= stepValues[^1])
            {
                return 1f;
            }

            for (int i = 1; i < stepValues.Length; i++)
            {
                if (value <= stepValues[i])
                {
                    var localRatio = Mathf.InverseLerp(stepValues[i - 1], stepValues[i], value);
                    float localRangeMin = (float)(i - 1) / (stepValues.Length - 1);
                    float localRangeMax = (float)i / (stepValues.Length - 1);
                    return Mathf.Lerp(localRangeMin, localRangeMax, localRatio);
                }
            }

            return 1.0f;
        }

        /// <summary>
        /// Inverse of the step-based ConvertToRelative. With steps [0, 10, 50, 100], a position of
        /// 0.5 lies in the segment 1/3..2/3 at ratio 0.5, so it yields Lerp(10, 50, 0.5) = 30.
        /// </summary>
        public static int ConvertFromRelative(int[] stepValues, float relativeValue)
        {
            // Clamping first means any out-of-range position returns an end step from the checks
            // below.
            relativeValue = Mathf.Clamp01(relativeValue);

            if (relativeValue <= 0f)
            {
                return stepValues[0];
            }

            if (relativeValue >= 1f)
            {
                return stepValues[^1];
            }

            var stepLength = (float)1 / (stepValues.Length - 1);

            for (var i = 1; i < stepValues.Length; i++)
            {
                var rangeMin = (i - 1) * stepLength;
                var rangeMax = i * stepLength;
                if (relativeValue <= rangeMax)
                {
                    var localRatio = Mathf.InverseLerp(rangeMin, rangeMax, relativeValue);
                    // Rounding to an int means positions that lie close together can map to the
                    // same value.
                    return Mathf.RoundToInt(Mathf.Lerp(stepValues[i - 1], stepValues[i], localRatio));
                }
            }

            return stepValues[^1];
        }

        /// <summary>
        /// Mathf.InverseLerp clamps its result to 0..1, so values outside min..max pin the slider
        /// to an end.
        /// </summary>
        public static float ConvertToRelative(float min, float max, float value)
        {
            return Mathf.InverseLerp(min, max, value);
        }

        public static float ConvertFromRelative(float min, float max, float relativeValue)
        {
            // Mathf.Lerp clamps the position, so the result never leaves min..max.
            return Mathf.Lerp(min, max, relativeValue);
        }
    }
}
