/*
 * Carries the updated DeviceInfo of a device; a null DeviceInfo is rejected with
 * ArgumentNullException when the message is built.
 */
using System;

namespace Sydenor.Backend.Device.Messages
{
    public class DeviceInfoChangedMessage
    {
        public DeviceInfoChangedMessage(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo), "Device info can not be null for DeviceInfoChangedMessage constructor");
        }

        public DeviceInfo DeviceInfo { get; }
    }
}
