/*
 * Rounds activity upload values to fixed per-unit precisions. The scalar Round overloads round
 * halves away from zero and pass NaN and infinities through unchanged. The overloads with an
 * enabled flag return their input untouched when rounding is off. GetDecimalsForAttribute picks a
 * precision for each timeseries attribute, and RoundTimeseries applies it series by series through
 * RoundSeries, building new collections instead of changing the input. RoundDurationSeconds also
 * snaps durations that fall just short of a whole second up to that second.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
	public static class ActivityRoundingHelper
	{
		public const int TimeSecondsDecimals = 3;
		public const int DistanceMetersDecimals = 2;
		public const int ElevationMetersDecimals = 2;
		public const int SpeedMetersPerSecondDecimals = 2;
		public const int PowerWattsDecimals = 1;
		public const int CadenceRpmDecimals = 0;
		public const int HeartRateBpmDecimals = 0;
		public const int PercentageDecimals = 1;
		public const int WeightKgDecimals = 0;
		public const int TargetFtpDecimals = 0;
		public const int TargetSlopeDecimals = 4;
		public const int RealityLevelDecimals = 2;
		public const int DraftingFactorDecimals = 2;
		public const int DefaultDecimals = 2;
		public const int GeoCoordinateDecimals = 6;
		public const int PowerWattsPerKgDecimals = 2;
		/// <summary>
		/// Largest gap below the next whole second that RoundDurationSeconds still snaps up: 10 ms.
		/// </summary>
		private const double DurationDriftToleranceSeconds = 0.010;

		public static double Round(double value, int decimals)
		{
			// Non-finite values skip Math.Round and come back as they are.
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return value;
			}

			// AwayFromZero sends halves outward: -2.5 at 0 decimals gives -3, where the default
			// ToEven would give -2.
			return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
		}

		public static double? Round(double? value, int decimals)
		{
			if (value == null)
			{
				return null;
			}

			return Round(value.Value, decimals);
		}

		public static float Round(float value, int decimals)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				return value;
			}

			// The float is widened to double for Math.Round and cast back, so the result is the
			// float nearest the rounded double.
			return (float) Math.Round(value, decimals, MidpointRounding.AwayFromZero);
		}

		public static double RoundDurationSeconds(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return value;
			}

			// Example: 59.993 stays 59.993 at 3 decimals, and its ceiling of 60 is 0.007 away,
			// within tolerance, so the method returns 60. A value of 59.98 is 0.02 away and stays
			// 59.98. Whole numbers equal their ceiling and come back unchanged.
			var rounded = Round(value, TimeSecondsDecimals);
			var ceiling = Math.Ceiling(rounded);
			return ceiling - rounded <= DurationDriftToleranceSeconds ? ceiling : rounded;
		}

		/// <summary>
		/// When disabled, the value is returned with no NaN handling and no precision change.
		/// </summary>
		public static double Round(double value, int decimals, bool enabled)
		{
			if (!enabled)
			{
				return value;
			}

			return Round(value, decimals);
		}

		public static double? Round(double? value, int decimals, bool enabled)
		{
			if (!enabled)
			{
				return value;
			}

			return Round(value, decimals);
		}

		/// <summary>
		/// Attributes not listed here fall through to DefaultDecimals (2). PowerBalance and
		/// TargetPower share the power precision.
		/// </summary>
		public static int GetDecimalsForAttribute(SydenorAttribute attribute)
		{
			switch (attribute)
			{
				case SydenorAttribute.HeartRate:
					return HeartRateBpmDecimals;
				case SydenorAttribute.Cadence:
					return CadenceRpmDecimals;
				case SydenorAttribute.Speed:
					return SpeedMetersPerSecondDecimals;
				case SydenorAttribute.Power:
				case SydenorAttribute.PowerBalance:
					return PowerWattsDecimals;
				case SydenorAttribute.Altitude:
					return ElevationMetersDecimals;
				case SydenorAttribute.Distance:
				case SydenorAttribute.RouteDistance:
					return DistanceMetersDecimals;
				case SydenorAttribute.Latitude:
				case SydenorAttribute.Longitude:
					return GeoCoordinateDecimals;
				case SydenorAttribute.TargetPower:
					return PowerWattsDecimals;
				case SydenorAttribute.TargetPowerPerKg:
					return PowerWattsPerKgDecimals;
				case SydenorAttribute.TargetFtp:
					return TargetFtpDecimals;
				case SydenorAttribute.TargetSlope:
					return TargetSlopeDecimals;
				case SydenorAttribute.RealityLevel:
					return RealityLevelDecimals;
				case SydenorAttribute.DraftingFactor:
					return DraftingFactorDecimals;
				default:
					return DefaultDecimals;
			}
		}

		/// <summary>
		/// Returns a new list of the same length. A null input gives null, and an empty input gives
		/// an empty list.
		/// </summary>
		public static List<double> RoundSeries(IReadOnlyList<double> values, int decimals)
		{
			if (values == null)
			{
				return null;
			}

			var result = new List<double>(values.Count);
			for (var i = 0; i < values.Count; i++)
			{
				result.Add(Round(values[i], decimals));
			}

			return result;
		}

		/// <summary>
		/// Builds a new dictionary with the same keys, rounding each series at its attribute's
		/// precision. The input dictionary and its lists are left as they were, and a null series
		/// stays null through RoundSeries.
		/// </summary>
		public static IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> RoundTimeseries(IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries)
		{
			if (timeseries == null)
			{
				return null;
			}

			var result = new Dictionary<SydenorAttribute, IReadOnlyList<double>>(timeseries.Count);
			foreach (var item in timeseries)
			{
				result[item.Key] = RoundSeries(item.Value, GetDecimalsForAttribute(item.Key));
			}

			return result;
		}

		/// <summary>
		/// When disabled, the same dictionary instance is returned, not a copy.
		/// </summary>
		public static IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> RoundTimeseries(IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries, bool enabled)
		{
			if (!enabled)
			{
				return timeseries;
			}

			return RoundTimeseries(timeseries);
		}
	}
}
