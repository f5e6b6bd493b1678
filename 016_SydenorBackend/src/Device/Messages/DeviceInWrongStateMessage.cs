/*
 * Reports that a device is in a wrong state, carrying its DeviceInfo and the kind of wrong state,
 * which is WrongStateType.Unspecified when the caller gives none.
 */
using System;

namespace Sydenor.Backend.Device.Messages
{
    public class DeviceInWrongStateMessage
    {
        public DeviceInWrongStateMessage(DeviceInfo deviceInfo, WrongStateType type = WrongStateType.Unspecified)
        {
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
            WrongStateType = type;
        }

        public DeviceInfo DeviceInfo { get; }

        public WrongStateType WrongStateType { get; }
    }
}
