/*
 * An immutable gear value made of front and rear indexes and a ratio, where -1 marks an unknown
 * index. Instances come only from WithRatio (both indexes unknown) or WithIndexes (rear index
 * known, front optional). Equality compares all three fields exactly, while HasRatio compares only
 * the ratio within a tolerance.
 */
using System;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public class VirtualGear : IEquatable<VirtualGear>
    {
        public const int InvalidFrontIndex = -1;
        public const int InvalidRearIndex = -1;
        public const double RatioTolerance = 0.01;
        /// <summary>
        /// Subtracting this from the tolerance makes the limit exclusive in effect: a difference of
        /// 0.0095 matches, 0.01 does not.
        /// </summary>
        private const double ToleranceEpsilon = 1e-9;

        private VirtualGear(int frontIndex, int rearIndex, double gearRatio)
        {
            FrontIndex = frontIndex;
            RearIndex = rearIndex;
            GearRatio = gearRatio;
        }

        /// <summary>
        /// Create virtual gear with just ratio known
        /// </summary>
        public static VirtualGear WithRatio(double gearRatio)
        {
            // Zero passes this check, even though the message says positive.
            if (gearRatio < 0)
                throw new ArgumentOutOfRangeException(nameof(gearRatio), "Gear ratio must be positive");

            return new VirtualGear(InvalidFrontIndex, InvalidRearIndex, gearRatio);
        }

        /// <summary>
        /// Create virtual gear with known indexes and ratio
        /// </summary>
        public static VirtualGear WithIndexes(int rearIndex, int frontIndex = InvalidFrontIndex, double gearRatio = 0)
        {
            if (rearIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(rearIndex), "Index must be non-negative");

            // The front index may be -1 (unknown) but no lower; the rear index must be known.
            if (frontIndex < InvalidFrontIndex)
                throw new ArgumentOutOfRangeException(nameof(frontIndex), "Index must be non-negative");

            // A ratio of 0 is allowed and is the default.
            if (gearRatio < 0)
                throw new ArgumentOutOfRangeException(nameof(gearRatio), "Gear ratio must be positive");

            return new VirtualGear(frontIndex: frontIndex, rearIndex: rearIndex, gearRatio: gearRatio);
        }

        /// <summary>
        /// Front gear index
        /// </summary>
        public int FrontIndex { get; }

        /// <summary>
        /// Rear gear index
        /// </summary>
        public int RearIndex { get; }

        public double GearRatio { get; }

        /// <summary>
        /// <code>abs(this.GearRatio - ratio) &lt;= RatioTolerance - ToleranceEpsilon</code>
        /// </summary>
        public bool HasRatio(double ratio)
        {
            return Math.Abs(GearRatio - ratio) <= RatioTolerance - ToleranceEpsilon;
        }

        public bool Equals(VirtualGear other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Ratios are compared exactly, so two gears can satisfy HasRatio for each other and
            // still be unequal.
            return FrontIndex == other.FrontIndex && RearIndex == other.RearIndex &&
                   GearRatio.Equals(other.GearRatio);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type matching means a subclass instance is never equal to a base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((VirtualGear)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares.
            return HashCode.Combine(FrontIndex, RearIndex, GearRatio);
        }

        public static bool operator ==(VirtualGear left, VirtualGear right)
        {
            // Static object.Equals handles null operands before calling the virtual Equals.
            return Equals(left, right);
        }

        public static bool operator !=(VirtualGear left, VirtualGear right)
        {
            return !Equals(left, right);
        }
    }
}
