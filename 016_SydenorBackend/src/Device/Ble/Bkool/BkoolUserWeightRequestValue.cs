/*
 * Decodes the Bkool status characteristic into a single flag saying whether the device is asking
 * for the user's weight.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public class BkoolUserWeightRequestValue : SuccessOnlyCharacteristicValue
    {
        public bool UserWeightNeeded { get; }

        public BkoolUserWeightRequestValue(byte[] data) : base(BleApi.Characteristics.BkoolStatus, data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} - data is null or empty.", nameof(data));
            }

            // Only bit 0x10 of the first byte counts. For example, 0x12 sets the flag, 0x02 does
            // not, and extra bytes are ignored.
            UserWeightNeeded = (data[0] & 0x10) != 0;
        }
    }
}
