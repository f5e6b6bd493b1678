/*
 * Turns successive accumulated power samples into average power per event, keeping the previous
 * sample as state between calls.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public class AccumulatedPowerComputation
    {
        private AccumulatedPower lastPower;

        public double? Power { get; private set; }

        public bool Process(AccumulatedPower power)
        {
            // A trainer page with no power (0xFFF) has no counters: it is skipped.
            if (power == null) return false;
            if (lastPower == null)
            {
                lastPower = power;
                return false;
            }

            // A repeated event count means no new data, and lastPower stays as the baseline.
            if (lastPower.UpdateEventCount == power.UpdateEventCount)
            {
                return false;
            }

            // Both differences wrap in the counters' own widths. Example: event counts 254 then 2
            // give 4 events, and power 65000 then 464 gives 1000, so Power is 250.
            var counter = (byte)(power.UpdateEventCount - lastPower.UpdateEventCount);
            var acc = (ushort)(power.Power - lastPower.Power);
            Power = acc / counter;

            lastPower = power;
            return true;
        }
    }
}
