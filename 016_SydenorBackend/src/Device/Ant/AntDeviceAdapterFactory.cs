/*
 * Reports the platforms where ANT+ is supported and creates the hardware interface.
 * CreatePlatformHwInterface always returns AntWinHwInterface.GetInterface() and does not consult
 * AntPlusSupported.
 */
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Ant.HwInterface.Win;
using UnityEngine;

namespace Sydenor.Backend.Device.Ant
{
    public static class AntDeviceAdapterFactory
    {
        public static bool AntPlusSupported => Application.platform == RuntimePlatform.WindowsEditor ||
                                               Application.platform == RuntimePlatform.WindowsPlayer ||
                                               Application.platform == RuntimePlatform.OSXEditor ||
                                               Application.platform == RuntimePlatform.OSXPlayer ||
                                               Application.platform == RuntimePlatform.Android;

        public static IAntHwInterface CreatePlatformHwInterface()
        {
            return AntWinHwInterface.GetInterface();
        }
    }
}
