/*
 * Holds one sample: an update event counter paired with its accumulated power, for
 * AccumulatedPowerComputation to difference.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public class AccumulatedPower
    {
        public byte UpdateEventCount { get; }

        public ushort Power { get; }

        public AccumulatedPower(byte updateEventCount, ushort power)
        {
            UpdateEventCount = updateEventCount;
            Power = power;
        }
    }
}
