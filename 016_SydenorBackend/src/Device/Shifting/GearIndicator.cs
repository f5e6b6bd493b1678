/*
 * An immutable value for a selected gear. The rear index is never negative, and the front index is
 * either non-negative or InvalidGearIndex (-1) when the rear-only constructor was used. Equality,
 * hashing and both operators compare the two indices, so instances with the same pair can be used
 * interchangeably as dictionary keys and in == checks.
 */
using System;

namespace Sydenor.Backend.Device.Shifting
{
    public class GearIndicator : IEquatable<GearIndicator>
    {
        public const int InvalidGearIndex = -1;

        public int RearGearIndex { get; }
        public int FrontGearIndex { get; }

        public GearIndicator(int rearGearIndex)
        {
            if (rearGearIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rearGearIndex), "Rear gear index cannot be negative.");
            }

            RearGearIndex = rearGearIndex;
            FrontGearIndex = InvalidGearIndex;
        }

        /// <summary>
        /// This chains to the rear-only constructor first, so when both indices are negative the
        /// rear error is thrown. For example, (2, 5) gives front 2 and rear 5.
        /// </summary>
        public GearIndicator(int fronIndex, int rearGearIndex) : this(rearGearIndex)
        {
            if (fronIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(fronIndex), "Front gear index cannot be negative.");
            }
            FrontGearIndex = fronIndex;
        }

        public bool Equals(GearIndicator other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            return RearGearIndex == other.RearGearIndex && FrontGearIndex == other.FrontGearIndex;
        }


        public override bool Equals(object obj) {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so a subclass instance never equals a base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((GearIndicator)obj);
            
        }

        public override int GetHashCode() {
            return System.HashCode.Combine(RearGearIndex, FrontGearIndex);
        }

        public static bool operator ==(GearIndicator left, GearIndicator right) {
            return System.Object.Equals(left, right);
        }

        public static bool operator !=(GearIndicator left, GearIndicator right) {
            return !System.Object.Equals(left, right);
        }
    }
}
