/*
 * Wraps the DeviceInfo of a newly found device; a null DeviceInfo throws ArgumentNullException, so
 * the property is never null afterwards.
 */
using System;

namespace Sydenor.Backend.Device.Messages
{
    public class DeviceDiscoveredMessage
    {
        public DeviceDiscoveredMessage(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo), "Device info can not be null for DeviceDiscoveredMessage constructor");
        }
        
        public DeviceInfo DeviceInfo { get; }
    }
}
