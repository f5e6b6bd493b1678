/*
 * Holds min, max, average and sample counts for one attribute, first copied from an
 * ActivityValuesBuffer and later recomputable from a raw sample list. RecalculateStats overwrites
 * all of them except Attribute. ReplaceNaNInStats decides whether invalid samples enter the
 * figures as zeros or are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Activity.Model
{
    public class TimeseriesStats : ITimeseriesStats
    {
        #region Private Constants + Statics

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion

        #region Constructors

        public TimeseriesStats(SydenorAttribute attribute, ActivityValuesBuffer buffer)
        {
            Attribute = attribute;
            Min = buffer.Minimum;
            Max = buffer.Maximum;
            Avg = buffer.Average;
            Count = buffer.Count;
            InvalidCount = buffer.InvalidCount;
            ValidCount = buffer.ValidCount;
            ReplaceNaNInStats = buffer.ReplaceNaNInStats;
        }

        #endregion

        #region Public Properties

        public SydenorAttribute Attribute { get; }
        public double Min { get; private set; }
        public double Max { get; private set; }
        public double Avg { get; private set; }
        public int Count { get; private set; }
        public int InvalidCount { get; private set; }
        public int ValidCount { get; private set; }
        public bool ReplaceNaNInStats { get; private set; }

        #endregion

        #region Public Methods

        public void RecalculateStats(IReadOnlyList<double> buffer, bool replaceNaNInStats, bool excludeZeros = false)
        {
            // A null or empty list logs and returns before anything changes, so the previous stats
            // and ReplaceNaNInStats stay as they were.
            if (buffer.IsNullOrEmpty())
            {
                Log.Warn("Buffer must not be null or empty. Cannot recalculate stats.");
                return;
            }

            ReplaceNaNInStats = replaceNaNInStats;
            var validValues = buffer.Where(s => ActivityValuesBuffer.IsValidSample(s) && (!excludeZeros || s != 0)).ToList();
            // Invalid samples become 0 before zeros are dropped, so with excludeZeros they vanish
            // from this list too.
            var values = buffer.Select(s => ActivityValuesBuffer.IsValidSample(s) ? s : 0).Where(s => !excludeZeros || s != 0).ToList();

            // Count and InvalidCount always use the whole list and ignore excludeZeros. For
            // example, [0, 5, invalid] with excludeZeros gives Count 3, InvalidCount 1 and
            // ValidCount 1.
            Count = buffer.Count;
            InvalidCount = buffer.Count(s => !ActivityValuesBuffer.IsValidSample(s));
            ValidCount = validValues.Count;
            var sum = replaceNaNInStats ? values.Sum() : validValues.Sum();
            // With replacement, the divisor counts the values summed, invalid samples included as
            // zeros unless excludeZeros dropped them. For example, [4, invalid, 2] gives an average
            // of 6/3 = 2, or 6/2 = 3 without replacement or with excludeZeros.
            var count = ReplaceNaNInStats ? values.Count : ValidCount;
            
            // Reached when every sample is invalid without replacement, or when every remaining
            // value was zero with excludeZeros.
            if (count == 0)
            {
                Avg = Max = Min = double.NaN;
            }
            else
            {
                // count is above zero here, so the list that Min and Max read is not empty. With
                // replacement, invalid samples count as 0, so [4, invalid, 2] gives Min 0.
                Avg = sum / count;
                // Min and Max read the list after zeros are dropped.
                Min = replaceNaNInStats ? values.DefaultIfEmpty(double.NaN).Min() : validValues.Min();
                Max = replaceNaNInStats ? values.DefaultIfEmpty(double.NaN).Max() : validValues.Max();
            }
        }

        #endregion
    }
}
