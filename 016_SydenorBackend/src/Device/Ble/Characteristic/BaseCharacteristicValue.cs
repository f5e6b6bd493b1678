/*
 * Base for parsed characteristic values. It keeps the characteristic id and the raw bytes, and
 * makes each subclass map itself to a command response code.
 */
using System;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public abstract class BaseCharacteristicValue
    {
        public Guid Id { get; }
        public byte[] RawData { get; }

        protected BaseCharacteristicValue(Guid id, byte[] data)
        {
            RawData = data;
            Id = id;
        }

        public abstract CommandResponseCode ToDeviceCommandResponseCode();
    }
}
