/*
 * Converts raw gear indices from the device into visual gear numbers by counting down from fixed
 * totals and clamping the result.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Norrator
{
    public static class NorratorUtils
    {
        public const int DefaultTotalFrontGears = 1;
        public const int DefaultTotalRearGears = 11;

        public static (int front, int rear) MapRawIndicesToVisualGears(int frontIndex, int rearIndex)
        {
            // Example: rear raw 0 gives 11 and raw 3 gives 8; raw 12 gives −1, which clamps to 0.
            // Front raw 0 gives 1.
            var rawFront = DefaultTotalFrontGears - frontIndex;
            var rawRear = DefaultTotalRearGears - rearIndex;

            var safeFront = Math.Clamp(rawFront, 0, DefaultTotalFrontGears);

            var safeRear = Math.Clamp(rawRear, 0, DefaultTotalRearGears);

            return (safeFront, safeRear);
        }
    }
}
