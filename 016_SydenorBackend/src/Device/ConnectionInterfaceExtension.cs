/*
 * Maps each ConnectionInterface to a ranking number and to a lowercase analytics label. The two
 * switches treat unlisted values differently: Priority throws, while the label method returns an
 * empty string.
 */
using System;

namespace Sydenor.Backend.Device
{
    public static class ConnectionInterfaceExtension
    {
        /// <returns>Priority for <paramref name="i"/>. Higher the number higher the priority</returns>
        public static int Priority(this ConnectionInterface i)
        {
            // Simulator outranks every real transport, and the real transports all share 0.
            switch (i)
            {
                case ConnectionInterface.Simulator:
                    return 1;
                case ConnectionInterface.BLE:
                case ConnectionInterface.ANT:
                case ConnectionInterface.WFTNP:
                case ConnectionInterface.UnityInputDevice:
                    return 0;
            }

            // Reached for any value not listed above, including integers cast to the enum.
            throw new ArgumentOutOfRangeException(nameof(i), i, null);
        }

        public static string ToContextAnalyticValue(this ConnectionInterface value)
        {
            switch (value)
            {
                case ConnectionInterface.Simulator:
                    return "simulator";
                case ConnectionInterface.BLE:
                    return "ble";
                case ConnectionInterface.ANT:
                    return "ant";
                case ConnectionInterface.WFTNP:
                    return "wftnp";
                case ConnectionInterface.UnityInputDevice:
                    return "unity-input-device";

                // Unlisted values give an empty label rather than an exception.
                default:
                    return string.Empty;
            }
        }
    }
}
