/*
 * Base class for a decoded ANT page, holding the raw 8-byte payload and the device type that
 * produced it. Subclasses read fields from RawData and map themselves to a CommandResponseCode.
 */
using System;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ant
{
    public abstract class BasePageValue
    {
        protected BasePageValue(AntDeviceType deviceType, byte[] data)
        {
            // A payload of any length other than 8, or null, throws ArgumentException before a
            // subclass reads any field.
            if (data == null || data.Length != 8)
            {
                throw new ArgumentException("Data must be 8 bytes long", nameof(data));
            }

            // The caller's array reference is stored, so later changes to that array show through
            // RawData.
            RawData = data;
            DeviceType = deviceType;
        }

        public AntDeviceType DeviceType { get; }

        public byte[] RawData { get; }

        public abstract CommandResponseCode ToDeviceCommandResponseCode();
    }
}
