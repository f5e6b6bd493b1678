using System;
using System.Runtime.InteropServices;

namespace Sydenor.Backend.PlatformSpecific.Windows
{
    /// <summary>
    /// Windows system calls the app makes around a ride: while a ride runs, the system and the
    /// display are kept from sleeping; and at quitting, the main window is hidden. Elsewhere than
    /// on Windows the calls do nothing.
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

        private const int SwHide = 0;

        /// <summary>
        /// Hides the player's main window, as a copy that quits or a player shutting down does,
        /// so no frozen frame stays on screen.
        /// </summary>
        public static void HideUnityMainWindow()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            IntPtr window = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (window != IntPtr.Zero)
            {
                ShowWindow(window, SwHide);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
