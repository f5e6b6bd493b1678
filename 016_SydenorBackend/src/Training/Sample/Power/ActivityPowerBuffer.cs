/*
 * Keeps per-activity power statistics on top of a values buffer: peak power for each configured
 * moving-average window, normalized power, intensity, training stress, work and calories. Each Add
 * updates the base buffer first, then raises any peak that its window's new moving average beats.
 * It also adds the fourth power of the 30-second moving average into the normalized-power sum. The
 * 30-second window is always added to the configuration so that this average exists.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Training.Sample.Power
{
	public class ActivityPowerBuffer : ActivityValuesBuffer
	{
		public static readonly int NormalizedPowerWindow =
			PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan30Seconds);

		/// <summary>
		/// The keys are window lengths in seconds, and the values are passed to the base buffer as
		/// given.
		/// </summary>
		public static readonly Dictionary<int, int> DefaultMovingAverageConfig = new Dictionary<int, int>
		{
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan3Seconds)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan5Seconds)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan10Seconds)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan30Seconds)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan1Minute)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan5Minutes)] = 0,
			[PeakPowerExtension.DurationInSeconds(ValuesBufferStatsTimeSpan.TimeSpan20Minutes)] = 0
		};

		private double npSum;

		private int npCount;

		private readonly Dictionary<int, double> ppValues = new Dictionary<int, double>();

		public ActivityPowerBuffer(int invalidCount = 0, Dictionary<int, int> maConfig = null)
			: base(
				invalidCount,
				NormalizeMovingAverageConfig(maConfig), true)
		{
			// Set NaN for all metrics
			foreach (var win in SupportedMovingAverage)
			{
				// NaN marks a window that has no peak yet.
				ppValues.Add(win, double.NaN);
			}
		}

		public double GetPeakPower(ValuesBufferStatsTimeSpan timeSpan)
		{
			return GetPeakPower(timeSpan.DurationInSeconds());
		}

		public double GetPeakPower(int timeSpan)
		{
			// Windows that are not configured return NaN.
			return ppValues.GetValueOrDefault(timeSpan, double.NaN);
		}

		public double GetNormalizedPower()
		{
			if (npCount != 0)
			{
				// Fourth root of the mean of fourth powers; e.g. 30-second averages of 100 and 300
				// W give (8.2e9 / 2) to the power 1/4, about 253 W.
				return Math.Pow(npSum / npCount, 1 / 4d);
			}
			return double.NaN;
		}

		public double GetTrainingStressScore(double ftp)
		{
			var intensityFactor = GetIntensityFactor(ftp);
			// With 3600 samples and an intensity factor of 1.0 this gives 100, and a NaN intensity
			// gives NaN.
			return Count * intensityFactor * intensityFactor / 36d;
		}

		public double GetIntensityFactor(double ftp)
		{
			if (ftp > 0)
			{
				return GetNormalizedPower() / ftp;
			}
			return double.NaN;
		}

		public double GetPeakPower(TimeSpan interval)
		{
			if (Samples.Count < interval.TotalSeconds)
			{
				//Not enough data
				return double.NaN;
			}

			try
			{
				var intervalValue = Convert.ToInt32(interval.TotalSeconds);
				// A configured window returns its tracked peak directly; otherwise the samples are
				// scanned below.
				if (ppValues.TryGetValue(intervalValue, out var ppMovingAverage))
				{
					return ppMovingAverage;
				}
			}
			catch
			{
				//Nothing
			}

			double max = 0;
			double cur = 0;
			var recentValues = new Queue<double>();
			// Sliding sum over the last interval-length samples with NaN counted as 0; the result
			// is the largest window sum divided by the number of samples in the window.
			foreach (var v in Samples)
			{
				var power = (double.IsNaN(v)) ? 0 : v;

				if (recentValues.Count >= interval.TotalSeconds)
				{
					cur += power;
					cur -= recentValues.Dequeue();
					recentValues.Enqueue(power);

					// return max of cur
					max = Math.Max(max, cur);
				}
				else
				{
					// Update current
					cur += power;
					recentValues.Enqueue(power);

					// return max of cur
					max = cur;
				}
			}
			return max / recentValues.Count;
		}

		/// <summary>
		/// Calculates work done while rider was riding in Joules.
		/// </summary>
		public double GetWork()
		{
			if (double.IsNaN(Average))
			{
				return 0;
			}
			// Mean watts times the one-second samples it is the mean of gives joules; e.g. 200 W
			// over 3600 samples is 720000 J (a dropout, counted as 0 W, adds nothing).
			return Average * AverageSamplesCount;
		}

		public double GetBurnedKCal(int gme)
		{
			if (double.IsNaN(Average) || gme == 0)
			{
				return 0;
			}
			// E.g. 720000 J is 720 kJ, about 172 kcal of work, and with gme 24 that is divided by
			// 0.24 to give about 717 kcal.
			var kJ = GetWork() / 1000;
			var kCal = kJ / 4.184;
			return kCal / (gme / 100d);
		}

		public override void Add(double value)
		{
			base.Add(value);

			// Iterate over all defined moving average windows and check max and min value if got new value
			foreach (var win in SupportedMovingAverage)
			{
				// A window whose moving average is NaN keeps its previous peak.
				var ppMovingAverage = GetMovingAverage(win);
				var ppValue = GetPeakPower(win);

				if (!double.IsNaN(ppMovingAverage))
				{
					if (double.IsNaN(ppValue) || ppMovingAverage > ppValue)
					{
						ppValues[win] = ppMovingAverage;
					}
				}
			}

			// NP
			var movingAvgOfPower = GetMovingAverage(NormalizedPowerWindow);

			if (IsValidSample(movingAvgOfPower))
			{
				// Only samples that pass IsValidSample add to the sum and the count.
				npSum += Math.Pow(movingAvgOfPower, 4);
				npCount++;
			}
		}

		private static Dictionary<int, int> NormalizeMovingAverageConfig(Dictionary<int, int> config)
		{
			if (config == null)
			{
				return DefaultMovingAverageConfig;
			}

			// A config that already has the 30-second key is used unchanged; otherwise a copy gets
			// the key, so the caller's dictionary is not modified.
			if (config.ContainsKey(NormalizedPowerWindow))
			{
				return config;
			}

			var newParams = new Dictionary<int, int>(config)
			{
				[NormalizedPowerWindow] = 0
			};
			return newParams;
		}
	}
}
