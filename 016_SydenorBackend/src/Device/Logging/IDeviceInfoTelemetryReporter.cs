/*
 * Receives notifications when a device's connection status or its reported device info changes.
 */
namespace Sydenor.Backend.Device.Logging
{
    public interface IDeviceInfoTelemetryReporter
    {
        void ConnectionStatusChanged(DeviceInfo deviceInfo, DeviceConnectionStatus status);

        void DeviceInfoChanged(DeviceInfo deviceInfo);
    }
}
