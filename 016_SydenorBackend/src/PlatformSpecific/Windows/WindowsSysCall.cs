using System;
using System.Runtime.InteropServices;

namespace Sydenor.Backend.PlatformSpecific.Windows
{
    /// <summary>
    /// Windows system calls the app makes around a ride: while a ride runs, the system and the
    /// display are kept from sleeping. Elsewhere than on Windows the calls do nothing.
    /// </summary>
    public static class WindowsSysCall
    {
        private const uint EsContinuous = 0x80000000;
        private const uint EsSystemRequired = 0x00000001;
        private const uint EsDisplayRequired = 0x00000002;

        public static void PreventEnergySaving()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            SetThreadExecutionState(EsContinuous | EsSystemRequired | EsDisplayRequired);
        }

        public static void AllowEnergySaving()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            SetThreadExecutionState(EsContinuous);
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);
    }
}
