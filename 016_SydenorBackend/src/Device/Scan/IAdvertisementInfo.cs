/*
 * Scan advertisement with signal strength. Merge combines it with newer info, and CreateDeviceInfo
 * builds device info from it.
 */
namespace Sydenor.Backend.Device.Scan
{
    public interface IAdvertisementInfo
    {
        int Rssi { get; }

        IAdvertisementInfo Merge(IAdvertisementInfo newInfo);

        DeviceInfo CreateDeviceInfo();
    }
}
