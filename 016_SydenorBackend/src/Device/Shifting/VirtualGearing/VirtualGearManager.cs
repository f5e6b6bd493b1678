using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <summary>
    /// Manages current transmission (Front X Rear) based on a currently acitve gear set.
    /// </summary>
    public class VirtualGearManager : IVirtualGearManager
    {
        private readonly IGearSetProvider gearSetProvider;
        private IGearSet selectedGearSet;
        /// <summary>
        /// Ratio-ordered list of combos: index i is the i-th smallest combined ratio, ties broken
        /// by front then rear.
        /// </summary>
        private (int Front, int Rear)[] sequentialToFrontRear;
        /// <summary>
        /// Inverse of sequentialToFrontRear, indexed [front, rear], so both lookups are constant
        /// time.
        /// </summary>
        private int[,] frontRearToSequential;
        /// <summary>
        /// Sorted ascending, parallel to sequentialToFrontRear; the binary search in
        /// NearestSequentialIndexForRatio depends on this order.
        /// </summary>
        private double[] sequentialRatios;

        /// <summary>
        /// Relative error of the matched gear, e.g. requested 2.2 against matched 2.0 gives 0.1,
        /// which does not warn; 2.3 gives 0.15 and does.
        /// </summary>
        private const double RatioMismatchWarnThreshold = 0.1; // 10%

        private static readonly global::NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        public VirtualGearManager(IGearSetProvider gearSetProvider, GearRangePreset preset)
        {
            this.gearSetProvider = gearSetProvider ?? throw new ArgumentNullException(nameof(gearSetProvider));
            this.SetPreset(preset);
        }

        /// <summary>
        /// Amount of gears in a currently selected gear set.
        /// </summary>
        public int GearsCount => this.selectedGearSet.Ratios.Count;

        public IGearSet GetGearSet() => this.selectedGearSet;

        /// <summary>
        /// Currently selected preset.
        /// </summary>
        public GearRangePreset CurrentPreset { get; private set; }

        /// <summary>
        /// Sets new preset to be used.
        /// </summary>
        /// <param name="preset">New preset.</param>
        /// <exception cref="ArgumentOutOfRangeException">Preset is not supported by this gear manager.</exception>
        public void SetPreset(GearRangePreset preset)
        {
            // Skips the rebuild only once a set exists, so the constructor always builds the
            // mapping even if the preset equals the default value of CurrentPreset.
            if (this.selectedGearSet != null && preset == this.CurrentPreset)
            {
                return;
            }

            // The state is assigned only after the provider succeeds, so a failed call leaves the
            // previous preset and mappings in place.
            IGearSet newSet = this.gearSetProvider.Get(preset) ?? throw new ArgumentOutOfRangeException(
                                  nameof(preset), "The gear-set provider has no gear set for preset");

            this.CurrentPreset = preset;
            this.selectedGearSet = newSet;
            this.BuildSequentialMapping(newSet);
        }

        /// <summary>
        /// Returns (Front, Rear) pair for a position in the ratio-ordered list.
        /// </summary>
        public (int Front, int Rear) ToFrontRear(int sequentialIndex)
        {
            if (sequentialIndex < 0 || sequentialIndex >= this.sequentialToFrontRear.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(sequentialIndex));
            }

            return this.sequentialToFrontRear[sequentialIndex];
        }

        /// <summary>
        /// Returns the position of a (Front, Rear) pair in the ratio-ordered list.
        /// </summary>
        public int ToSequentialIndex(int front, int rear)
        {
            if (front < 0 || front >= this.frontRearToSequential.GetLength(0))
            {
                throw new ArgumentOutOfRangeException(nameof(front));
            }

            if (rear < 0 || rear >= this.frontRearToSequential.GetLength(1))
            {
                throw new ArgumentOutOfRangeException(nameof(rear));
            }

            return this.frontRearToSequential[front, rear];
        }

        /// <summary>
        /// Position of the gear whose combined ratio is nearest the given one.
        /// </summary>
        public int RatioToSequentialIndex(double ratio)
        {
            int index = this.NearestSequentialIndexForRatio(ratio);
            double matched = this.sequentialRatios[index];
            // A zero matched ratio would divide by zero, so it counts as no error and never warns.
            double ratioError = matched == 0.0 ? 0.0 : Math.Abs(matched - ratio) / matched;

            // The nearest gear is still returned even on a poor match; the warning only logs it.
            if (ratioError > RatioMismatchWarnThreshold)
            {
                Log.Warn(
                    "VirtualGearManager: closest gear ratio is a poor match for the reported ratio, using it anyway [RequestedRatio: {RequestedRatio}, MatchedRatio: {MatchedRatio}, SequentialIndex: {SequentialIndex}]",
                    ratio, matched, index);
            }

            return index;
        }

        /// <summary>
        /// Sequential position of the gear the ratio rounds to: the nearest
        /// one, ties toward the lower index.
        /// </summary>
        private int NearestSequentialIndexForRatio(double ratio)
        {
            // With duplicate ratios, BinarySearch may return any of the equal entries, not
            // necessarily the first.
            int match = Array.BinarySearch(this.sequentialRatios, ratio);
            if (match >= 0)
            {
                return match;
            }

            // The bitwise complement of a negative result is the index of the first element larger
            // than ratio.
            int insertionPoint = ~match;
            // The ratio is below every gear, so it clamps to the lowest.
            if (insertionPoint == 0)
            {
                return 0;
            }

            // The ratio is above every gear, so it clamps to the highest.
            if (insertionPoint == this.sequentialRatios.Length)
            {
                return this.sequentialRatios.Length - 1;
            }

            // The <= sends an exact midpoint to the lower index, e.g. between 2.0 and 3.0 a ratio
            // of 2.5 picks the 2.0 gear.
            bool takeLower = Math.Abs(this.sequentialRatios[insertionPoint - 1] - ratio)
                    <= Math.Abs(this.sequentialRatios[insertionPoint] - ratio);
            return takeLower ? insertionPoint - 1 : insertionPoint;
        }

        /// <summary>
        /// Fills the conversion lists for the specified gearset.
        /// </summary>
        private void BuildSequentialMapping(IGearSet gearSet)
        {
            int frontCount = gearSet.FrontCount;
            int rearCount = gearSet.RearCount;

            // Every front and rear pair is included, e.g. 2 fronts by 11 rears gives 22 entries.
            var combos = new List<(int Front, int Rear, double Ratio)>(frontCount * rearCount);

            for (int f = 0; f < frontCount; f++)
            {
                for (int r = 0; r < rearCount; r++)
                {
                    combos.Add((f, r, gearSet.RatioAt(f, r)));
                }
            }

            // Front and rear act as tie-breakers so equal ratios get a fixed, repeatable order and
            // the index of each combo stays stable.
            combos.Sort((a, b) =>
            {
                int byRatio = a.Ratio.CompareTo(b.Ratio);
                if (byRatio != 0)
                {
                    return byRatio;
                }

                int byFront = a.Front.CompareTo(b.Front);
                return byFront != 0 ? byFront : a.Rear.CompareTo(b.Rear);
            });

            this.sequentialToFrontRear = new (int, int)[combos.Count];
            this.frontRearToSequential = new int[frontCount, rearCount];
            this.sequentialRatios = new double[combos.Count];

            for (int i = 0; i < combos.Count; i++)
            {
                (int f, int r, double ratio) = combos[i];

                this.sequentialToFrontRear[i] = (f, r);
                this.frontRearToSequential[f, r] = i;
                this.sequentialRatios[i] = ratio;
            }
        }
    }
}
