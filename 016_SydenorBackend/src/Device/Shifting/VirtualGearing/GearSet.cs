using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <summary>
    /// Immovable gear layout
    /// </summary>
    public sealed class GearSet : IGearSet
    {
        private readonly int[] frontTeeth;
        private readonly int[] rearTeeth;
        private readonly double[][] ratios;

        public GearSet(IReadOnlyList<int> frontTeeth, IReadOnlyList<int> rearTeeth, int defaultFront, int defaultRear)
        {
            if (frontTeeth == null || frontTeeth.Count == 0)
            {
                throw new ArgumentException("A gear set needs at least one front gear", nameof(frontTeeth));
            }

            if (rearTeeth == null || rearTeeth.Count == 0)
            {
                throw new ArgumentException("A gear set needs at least one rear gear", nameof(rearTeeth));
            }

            // Sorting puts front gears ascending and rear gears descending, so a higher index on
            // either axis always means a harder ratio.
            this.frontTeeth = frontTeeth.OrderBy(teeth => teeth).ToArray();
            this.rearTeeth = rearTeeth.OrderByDescending(teeth => teeth).ToArray();
            // Ratio is front teeth over rear teeth; for fronts 34 and 50 with rears 28 and 11,
            // 34/28 ≈ 1.21 is the easiest and 50/11 ≈ 4.55 the hardest.
            ratios = this.frontTeeth.Select(front => this.rearTeeth.Select(rear => (double)front / rear).ToArray())
                .ToArray();
            // Flattened and sorted copy of every combination; duplicate ratios from different
            // combinations stay as separate entries.
            Ratios = ratios.SelectMany(ratio => ratio)
                .OrderBy(r => r)
                .ToArray();

            // A default front missing from the set falls back to index 0, the smallest chainring.
            DefaultFrontIndex = Math.Max(Array.IndexOf(this.frontTeeth, defaultFront), 0);
            var rearIndex = Array.IndexOf(this.rearTeeth, defaultRear);
            // With 11 rear gears an unknown default rear becomes index 5.
            DefaultRearIndex = rearIndex >= 0 ? rearIndex : this.rearTeeth.Length / 2;
            DefaultRatio = ratios[DefaultFrontIndex][DefaultRearIndex];

            FrontCount = ratios.Length;
            // Every row has the same length because each is built from the full rear array.
            RearCount = ratios[0].Length;
            TotalCount = FrontCount * RearCount;
        }

        /// <summary>
        /// Teeth configuration of the front gears, ascending.
        /// </summary>
        public IReadOnlyList<int> FrontGears => frontTeeth;

        /// <summary>
        /// Teeth configuration of the rear gears, descending.
        /// </summary>
        public IReadOnlyList<int> RearGears => rearTeeth;

        public int FrontCount { get; }

        public int RearCount { get; }

        public int TotalCount { get; }

        public bool HasFrontShifting => FrontCount > 1;

        public int DefaultFrontIndex { get; }

        /// <summary>
        /// Index of the default rear gear, or the middle rear gear when the default is not among the rear gears.
        /// </summary>
        public int DefaultRearIndex { get; }

        /// <summary>
        /// Gear ratio of the default front with <see cref="DefaultRearIndex" />.
        /// </summary>
        public double DefaultRatio { get; }

        /// <summary>
        /// Ratios of all gear combinations, ascending.
        /// </summary>
        public IReadOnlyList<double> Ratios { get; }

        /// <summary>
        /// Indexes follow the sorted order, not the order the teeth were passed in.
        /// </summary>
        public double RatioAt(int frontIndex, int rearIndex)
        {
            if (frontIndex < 0 || frontIndex >= FrontCount) throw new ArgumentOutOfRangeException(nameof(frontIndex));
            if (rearIndex < 0 || rearIndex >= RearCount) throw new ArgumentOutOfRangeException(nameof(rearIndex));
            return ratios[frontIndex][rearIndex];
        }
    }
}
