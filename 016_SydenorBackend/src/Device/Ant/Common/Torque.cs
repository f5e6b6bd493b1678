/*
 * An immutable snapshot of a torque page's counters. The computations difference two snapshots,
 * relying on byte and ushort wraparound in the subtraction.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public class Torque
    {
        public byte UpdateEventCount { get; }

        public byte WheelTicks { get; }

        public ushort AccumulatedWheelPeriod { get; }

        public ushort AccumulatedTorque { get; }

        public Torque(byte updateEventCount, byte wheelTicks, ushort accumulatedWheelPeriod, ushort accumulatedTorque)
        {
            UpdateEventCount = updateEventCount;
            WheelTicks = wheelTicks;
            AccumulatedWheelPeriod = accumulatedWheelPeriod;
            AccumulatedTorque = accumulatedTorque;
        }
    }
}
