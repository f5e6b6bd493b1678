/*
 * Derives cadence and power from consecutive crank torque samples by differencing their wrapping
 * counters against the kept previous sample. Process returns true only when it set new values.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    using System;

    public class CrankTorqueComputation
    {
        private Torque lastTorque;

        public double? Cadence { get; private set; }

        public double? Power { get; private set; }

        public bool Process(Torque torque)
        {
            if (lastTorque == null)
            {
                lastTorque = torque;
                return false;
            }

            var updateEventCount = (byte)(torque.UpdateEventCount - lastTorque.UpdateEventCount);

            // Returning before lastTorque is replaced keeps the old baseline for the next sample.
            if (updateEventCount == 0)
            {
                return false;
            }

            var wheelPeriod = (ushort)(torque.AccumulatedWheelPeriod - lastTorque.AccumulatedWheelPeriod);
            if (wheelPeriod == 0)
            {
                Cadence = 0;
                Power = 0;
            }
            else
            {
                // Example: 1 event over a period delta of 2048 gives 60 * 1 / 1.0 = 60. Then 64
                // torque ticks over that period give 128π·64/2048 ≈ 12.6.
                Cadence = 60 * updateEventCount / (wheelPeriod / 2048.0);
                var torqueTicks = (ushort)(torque.AccumulatedTorque - lastTorque.AccumulatedTorque);
                Power = 128 * Math.PI * torqueTicks / wheelPeriod;
            }
            lastTorque = torque;
            return true;
        }
    }
}
