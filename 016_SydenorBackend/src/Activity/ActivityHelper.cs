/*
 * Buckets sample values into the user's zones and turns the per-zone counts into percentages, then
 * into whole-number percentages. GetTimeInZones adds one unit per non-NaN sample,
 * GetPercentTimeInZones divides each count by the total, and GetIntegerPercentTimeInZones rounds
 * while carrying the rounding error from one zone to the next.
 */
using System.Collections.Generic;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Activity
{
    public static class ActivityHelper
    {
        public static List<double> GetTimeInZones(IUserZoneItemsContainer zones, IEnumerable<double> samples)
        {
            // Counts are in samples, one per zone hit; NaN samples are skipped and add to no zone.
            var timesInZone = new double[zones.Count];
            foreach (var value in samples)
            {
                if (!double.IsNaN(value))
                {
                    var zone = GetZone(zones, value);
                    timesInZone[zone] += 1d;
                }
            }

            return new List<double>(timesInZone);
        }

        public static List<double> GetPercentTimeInZones(IUserZoneItemsContainer zones, IReadOnlyList<double> samples)
        {
            var list = GetTimeInZones(zones, samples);
            var sum = 0d;
            foreach (var timeInZones in list)
            {
                sum += timeInZones;
            }

            // With no valid samples the sum is 0, so every entry becomes NaN (0/0); the integer
            // version turns those into 0.
            for (var i = 0; i < list.Count; i++)
            {
                list[i] = 100d * (list[i] / sum);
            }

            return list;
        }

        public static List<int> GetIntegerPercentTimeInZones(IUserZoneItemsContainer zones, IReadOnlyList<double> samples)
        {
            var list = GetPercentTimeInZones(zones, samples);
            var div = 0d;
            int[] intList = new int[list.Count];
            // Walks from the last zone back and carries each rounding remainder into the next
            // value, so the total stays near 100. For example, with 33.4, 33.3, 33.3: 33.3 gives
            // 33 and carries 0.3; then 33.6 gives 34 and carries -0.4; then 33.0 gives 33, for a
            // total of 100.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                var val = double.IsNaN(list[i]) ? 0d : list[i];
                // Math.Round uses round-half-to-even by default, so 2.5 becomes 2 and 3.5 becomes
                // 4.
                var valInt = (int) System.Math.Round(val + div);
                div = val + div - valInt;
                intList[i] = valInt;
            }
            return new List<int>(intList);
        }

        private static int GetZone(IUserZoneItemsContainer zones, double value)
        {
            for (var z = 0;
                z < zones.Count;
                z++)
            {
                // The zone is the first one whose AbsMax is above the value. With maxes 100, 150
                // and 200, a value of 150 lands in zone 2, and any value at or above the last max
                // also falls into the last zone.
                if (value < zones.Items[z].AbsMax)
                {
                    return z;
                }
            }

            return zones.Count - 1;
        }
    }
}
