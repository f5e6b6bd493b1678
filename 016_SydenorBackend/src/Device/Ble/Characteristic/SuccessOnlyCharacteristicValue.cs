/*
 * Base for characteristic values that have no failure state: every instance maps to
 * CommandResponseCode.Success.
 */
using System;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public abstract class SuccessOnlyCharacteristicValue: BaseCharacteristicValue
    {
        protected SuccessOnlyCharacteristicValue(Guid id, byte[] data) : base(id, data)
        {
        }

        public override CommandResponseCode ToDeviceCommandResponseCode() => CommandResponseCode.Success;
    }
}
