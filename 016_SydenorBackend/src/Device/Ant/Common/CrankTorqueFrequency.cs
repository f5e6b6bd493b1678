/*
 * A range-checked sample from a crank torque frequency sensor, consumed in pairs by
 * CrankTorqueFrequencyComputation.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    using System;
    using global::PeldaRia.Maths;

    public class CrankTorqueFrequency
    {
        private const int RawSlopeMin = 100;  // 10 Nm/Hz
        private const int RawSlopeMax = 500;  // 50 Nm/Hz
        private const int RawTimeStampMin = 0;
        public const int RawTimeStampMax = 65400; // 32.7 s

        public byte UpdateEventCount { get; }

        /// <summary>
        /// Kept in raw 1/10 Nm/Hz units; the computation applies the 0.1 scale itself.
        /// </summary>
        public double Slope { get; }

        public ushort RawTimeStamp { get; }

        public ushort TorqueTicks { get; }

        public CrankTorqueFrequency(byte updateEventCount, ushort slope, ushort rawTimeStamp, ushort torqueTicks)
        {
            // An out-of-range slope or time stamp throws ArgumentException, so no instance exists
            // with either out of range. The event count and torque ticks are not checked.
            if (!VTMath.InBounds(slope, RawSlopeMin, RawSlopeMax))
            {
                throw new ArgumentException($"Slope {slope} not in valid range, should be {RawSlopeMin}-{RawSlopeMax} [1/10 Nm/Hz]", nameof(slope));
            }
            if (!VTMath.InBounds(rawTimeStamp, RawTimeStampMin, RawTimeStampMax))
            {
                throw new ArgumentException($"Time stamp {rawTimeStamp} not in valid range, should be 0-65400 [1/2000 s]", nameof(rawTimeStamp));
            }
            UpdateEventCount = updateEventCount;
            Slope = slope;
            RawTimeStamp = rawTimeStamp;
            TorqueTicks = torqueTicks;
        }
    }
}
