/*
 * Turns two successive cumulative revolution samples into revolutions per second. Wheel time is
 * divided by the given resolution, and crank time by a fixed 1024 ticks per second. ComputeValue
 * decides when the lambda runs, so NaN or an exception pass through unchanged.
 */
namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public static class BleMathHelper
    {
        public static double WheelFrequency(WheelRevolution? lastWheelRevolution,
            WheelRevolution? newWheelRevolution, uint timeResolution)
        {
            return WheelRevolution.ComputeValue(lastWheelRevolution, newWheelRevolution,
                (lastValue, newValue) =>
                {
                    var subResult = newValue - lastValue;
                    // For example, a count difference of 3 over 2048 ticks at resolution 1024
                    // gives 3 / 2.0 = 1.5.
                    return subResult.Count / ((double) subResult.Time / timeResolution);
                });
        }

        public static double CrankFrequency(CrankRevolution? lastCrankRevolutions,
            CrankRevolution? newCrankRevolutions)
        {
            return CrankRevolution.ComputeValue(lastCrankRevolutions, newCrankRevolutions,
                (lastValue, newValue) =>
                {
                    var subResult = newValue - lastValue;
                    // For example, 2 revolutions over 1024 ticks gives 2.0 revolutions per second.
                    return subResult.Count / (subResult.Time / 1024d);
                });
        }
    }
}
