/*
 * Keeps every activity sample in arrival order, together with running minimum, maximum and average
 * and any number of fixed-size moving averages. Add first appends the raw value and counts it if
 * it is NaN or infinite, then folds it into the statistics. Moving averages read the sample
 * leaving their window back from Samples, so the list must hold every value in order. The
 * constructor can prefill NaN samples that count as invalid, and these also pass through any
 * moving averages.
 */
using System;
using System.Collections.Generic;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.Sample
{
    public class ActivityValuesBuffer
    {
        private double sum;
        /// <summary>
        /// Keyed by window size in samples; null when no moving-average config was given.
        /// </summary>
        private readonly Dictionary<int, MovingAverage> movingAverages;

        public ActivityValuesBuffer(
            int invalidCount = 0, 
            Dictionary<int, int> maConfig = null, 
            bool replaceNaNInStats = false)
        {
            Samples = new List<double>();
            // Starts at zero; the invalidCount argument is applied by InitBufferValues adding that
            // many NaN samples.
            InvalidCount = 0;
            Minimum = double.NaN;
            Maximum = double.NaN;
            Average = double.NaN;
            ReplaceNaNInStats = replaceNaNInStats;
            
            if (maConfig != null)
            {
                movingAverages = new Dictionary<int, MovingAverage>(maConfig.Count);
                foreach (var kv in maConfig)
                {
                    // Each config entry is window size to allowed invalid samples; the allowance
                    // is clamped to 0..window, so {5: 9} allows 5.
                    movingAverages[kv.Key] = new MovingAverage(kv.Key)
                    {
                         MaxInvalidCount = VTMath.Clamp(kv.Value, 0, kv.Key)
                    };
                }
            }

            // Runs after the moving averages exist, so the prefilled NaNs also count against each
            // window's invalid allowance.
            InitBufferValues(invalidCount);
        }

        public List<double> Samples { get; }

        public int InvalidCount { get; private set; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double Average { get; private set; }

        public int Count => Samples.Count;

        public int ValidCount => Count - InvalidCount;

        /// <summary>
        /// When NaNs count as zero, every sample is in the divisor; otherwise only valid ones are.
        /// </summary>
        public int AverageSamplesCount => ReplaceNaNInStats ? Count : ValidCount;

        public double LastValue => Count == 0 ? double.NaN : Samples[Count - 1];

        public bool ReplaceNaNInStats { get; }

        public double ValueAt(int index) => Samples[index];

        public double Value(double time) => GetValue(Samples, time);

        public virtual void Add(double value)
        {
            DoSampleAdd(value);
            DoUpdateStatistics(value);
        }

        /// <summary>
        /// Reads the list at a fractional index, so time 2.3 gives lower 3 and interpolates
        /// samples[2] to samples[3] at 0.3. Times at or below 0 return the first sample and times
        /// past the end return the last, so the list must not be empty.
        /// </summary>
        public static double GetValue(List<double> samples, double time)
        {
            int lower = (int)Math.Ceiling(time);

            if (lower <= 0)
            {
                return samples[0];
            }

            if (lower >= samples.Count)
            {
                return samples[samples.Count - 1];
            }

            double min = samples[lower - 1];
            double max = samples[lower];

            // A NaN neighbour is skipped in favour of the other one, which may itself be NaN.
            if (double.IsNaN(min))
            {
                return max;
            }

            if (double.IsNaN(max))
            {
                return min;
            }

            var val = time - (lower - 1);

            return VTMath.Lerp(min, max, val);
        }

        public static double GetLastValid(List<double> samples)
        {

            if (samples == null)
            {
                return double.NaN;
            }

            for (var i = samples.Count - 1; i >= 0; i--)
            {
                var val = samples[i];
                if (IsValidSample(val))
                {
                    return val;
                }
            }

            return double.NaN;
        }

        public double GetMovingAverage(ValuesBufferStatsTimeSpan timeSpan) =>
            GetMovingAverage(timeSpan.DurationInSeconds());

        public double GetMovingAverage(int timeSpan)
        {
            // NaN until a window of exactly this size is configured and has filled.
            var ma = movingAverages.GetValueOrDefault(timeSpan);
            return ma == null || !ma.IsReady ? double.NaN : ma.Value;
        }

        public void ResetMovingAvgStats(Func<int, bool> filter) =>
            movingAverages?.ForEach(s =>
            {
                // A null filter clears every window.
                if (filter?.Invoke(s.Key) ?? true)
                {
                    s.Value.Clear();
                }
            });

        public IEnumerable<int> SupportedMovingAverage => movingAverages?.Keys;

        public static bool IsValidSample(double value) =>
            !double.IsNaN(value) && !double.IsInfinity(value);

        private void DoSampleAdd(double value)
        {
            Samples.Add(value);

            if (!IsValidSample(value))
            {
                InvalidCount += 1;
            }
        }

        private void DoUpdateStatistics(double value)
        {
            // In replace mode an invalid sample becomes 0.0, so samples 4, NaN, 8 average 12/3 = 4
            // instead of 12/2 = 6.
            if (ReplaceNaNInStats)
            {
                value = IsValidSample(value) ? value : 0.0;
            }

            if (IsValidSample(value))
            {
                sum += value;

                var averageSamplesCount = AverageSamplesCount;
                Average = sum / averageSamplesCount;

                // Minimum and Maximum start as NaN and Math.Min/Max with NaN return NaN, so the
                // first counted sample seeds both.
                if (averageSamplesCount > 1)
                {
                    Minimum = Math.Min(value, Minimum);
                    Maximum = Math.Max(value, Maximum);
                }
                else
                {
                    Minimum = Maximum = value;
                }
            }

            var lastIndex = Count - 1;

            if (movingAverages != null)
            {
                foreach (var ma in movingAverages.Values)
                {
                    if (IsValidSample(value))
                    {
                        ma.Sum += value;
                    }
                    else
                    {
                            ma.InvalidCount += 1;
                    }
                    ma.Count += 1;

                    // Once a window is over-full, the sample that has just left it is removed,
                    // e.g. window 3 at lastIndex 3 drops index 0.
                    if (ma.Count > ma.WindowSize)
                    {
                        var oldestIndex = lastIndex - ma.WindowSize;
                        var oldest = ValueAt(oldestIndex);

                        if (IsValidSample(oldest))
                        {
                            ma.Sum -= oldest;
                        } 
                        else if (!ReplaceNaNInStats)
                        {
                            ma.InvalidCount -= 1;
                        }

                        ma.Count -= 1;
                    }

                    // Too many invalid samples reset the whole window, so it must refill before
                    // IsReady is true again.
                    if (ma.InvalidCount > ma.MaxInvalidCount)
                    {
                        ma.Clear();
                    }
                }
            }
        }

        private void InitBufferValues(int invalidCount)
        {
            for (var i = 0; i < invalidCount; i++)
            {
                DoSampleAdd(double.NaN);
                DoUpdateStatistics(double.NaN);
            }
        }

        private class MovingAverage
        {
            public MovingAverage(int windowSize)
            {
                WindowSize = windowSize;
            }

            public int WindowSize { get; }

            public double Sum { get; set; }

            public int MaxInvalidCount { get; set; }

            public int InvalidCount { get; set; }

            /// <summary>
            /// Averages only the valid samples of a full window: sum 12 over window 4 with 1
            /// invalid gives 4. It is NaN when all are invalid.
            /// </summary>
            public double Value => WindowSize - InvalidCount <= 0 ?
                double.NaN : Sum / (WindowSize - InvalidCount);

            public int Count { get; set; }

            public bool IsReady => Count >= WindowSize;

            public void Clear()
            {
                Sum = 0;
                InvalidCount = 0;
                Count = 0;
            }
        }
    }    
}
