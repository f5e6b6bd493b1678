/*
 * Carries one BaseDevice whose connection status changed; the constructor throws
 * ArgumentNullException on null, so handlers may use Device without checking.
 */
using System;

namespace Sydenor.Backend.Device.Messages
{
    public class DeviceConnectionStatusChangedMessage
    {
        public DeviceConnectionStatusChangedMessage(BaseDevice device)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device), "Device can not be null for DeviceConnectionStatusChangedMessage constructor");
        }

        public BaseDevice Device { get; }
    }
}
