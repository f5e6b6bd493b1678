/*
 * Accumulates per-peer update counts and poll intervals, then turns them into a snapshot. The
 * update counts become a distribution, "how many riders got N updates", with riders that sent
 * nothing counted under key 0. The intervals are reduced to a count, a median and a maximum.
 * Callers add data, take a Snapshot and then Reset; Snapshot does not clear anything by itself.
 * The snapshot classes are serializable holders whose values are set once in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Multiplayer.Metrics.Common
{
    public class Histogram
    {
        private readonly List<TimeSpan> intervals = new List<TimeSpan>();
        private readonly Dictionary<int, int> riderRuntimeDataUpdatedCount = new Dictionary<int, int>();
        
        public void AddRiderUpdated(int peerId)
        {
            // Each peer starts at 1 on its first update and is incremented after that, so stored
            // counts are never zero.
            if (riderRuntimeDataUpdatedCount.TryAdd(peerId, 1) == false)
            {
                riderRuntimeDataUpdatedCount[peerId]++;
            }
        }

        public void AddUpdateInterval(TimeSpan interval)
        {
            intervals.Add(interval);
        }

        public HistogramSnapshot Snapshot(int totalRidersCount)
        {
            return new HistogramSnapshot(CreateRuntimeDataSnapshot(totalRidersCount), CreateIntervalHistogramSnapshot());
        }

        public void Reset()
        {
            riderRuntimeDataUpdatedCount.Clear();
            intervals.Clear();
        }

        /// <summary>
        /// Peer counts {7:3, 8:3, 9:5} with 4 riders in total give Values {3:2, 5:1, 0:1} and Total
        /// 4.
        /// </summary>
        private RuntimeDataHistogramSnapshot CreateRuntimeDataSnapshot(int totalRidersCount)
        {
            if (riderRuntimeDataUpdatedCount.Count == 0)
            {
                // With no updates every rider ends up under key 0 through the snapshot
                // constructor; with a total of zero the dictionary stays empty.
                return new RuntimeDataHistogramSnapshot(new Dictionary<int, int>(), 0, totalRidersCount);
            }

            var eachValueCountDictionary = new Dictionary<int, int>();
            foreach (var kvp in riderRuntimeDataUpdatedCount)
            {
                if (eachValueCountDictionary.TryGetValue(kvp.Value, out var count))
                {
                    eachValueCountDictionary[kvp.Value] = count + 1;
                }
                else
                {
                    eachValueCountDictionary[kvp.Value] = 1;
                }
            }

            return new RuntimeDataHistogramSnapshot(eachValueCountDictionary, riderRuntimeDataUpdatedCount.Count, totalRidersCount);
        }

        private IntervalHistogramSnapshot CreateIntervalHistogramSnapshot()
        {
            if (intervals.Count == 0)
            {
                return new IntervalHistogramSnapshot(0, TimeSpan.Zero, TimeSpan.Zero);
            }
            
            // Sorts the stored list in place, which is harmless because Reset follows a snapshot.
            intervals.Sort();

            // Index Count/2 takes the upper of the two middle values for an even count: for 4
            // intervals it is index 2.
            return new IntervalHistogramSnapshot(intervals.Count, intervals[intervals.Count / 2], intervals.Last());
        }
    }

    [Serializable]
    public class HistogramSnapshot
    {
        public HistogramSnapshot(RuntimeDataHistogramSnapshot runtimeData, IntervalHistogramSnapshot intervalData)
        {
            RuntimeData = runtimeData;
            IntervalData = intervalData;
        }

        public RuntimeDataHistogramSnapshot RuntimeData { get; }
        public IntervalHistogramSnapshot IntervalData { get; }
    }

    [Serializable]
    public class IntervalHistogramSnapshot
    {
        public IntervalHistogramSnapshot(int count, TimeSpan median, TimeSpan max)
        {
            Count = count;
            Median = median;
            Max = max;
        }

        public int Count { get; }
        public TimeSpan Median { get; }
        public TimeSpan Max { get; }
    }

    [Serializable]
    public class RuntimeDataHistogramSnapshot
    {
        public Dictionary<int, int> Values { get; }
        public int Total { get; }

        /// <summary>
        /// Key 0 cannot already exist because stored counts start at 1. If more riders sent data
        /// than the total given, no zero entry is added, and Total still reports totalRidersCount.
        /// </summary>
        public RuntimeDataHistogramSnapshot(Dictionary<int, int> values, int ridersWithData, int totalRidersCount)
        {
            Values = values;
            if (ridersWithData < totalRidersCount)
            {
                Values.TryAdd(0, totalRidersCount - ridersWithData);
            }
            Total = totalRidersCount;
        }
    }
}
