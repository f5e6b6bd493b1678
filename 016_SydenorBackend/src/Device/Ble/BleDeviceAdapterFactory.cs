/*
 * Supplies BleDeviceAdapter's hardware interface by always delegating to
 * BleWinHwInterface.GetInterface.
 */
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Ble
{
    public static class BleDeviceAdapterFactory
    {
        public static IBleHwInterface CreatePlatformHwInterface()
        {
            return HwInterface.Win.BleWinHwInterface.GetInterface();
        }
    }
}
