/*
 * Parses the battery level characteristic into a percentage and throws unless the data is exactly
 * one byte holding a value from 0 to 100.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Battery
{
    public class BatteryLevelValue : SuccessOnlyCharacteristicValue, IBatteryLevelValue
    {

        public int? BatteryLevel { get; }

        public BatteryLevelValue(byte[] data) : base(BleApi.Characteristics.BatteryLevel, data)
        {
            if (data == null || data.Length != 1)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            var batLevel = BitConvertHelper.ToUInt8(data, 0);
            // Values above 100 throw, so an instance that was built always has BatteryLevel
            // between 0 and 100.
            if (batLevel > 100)
            {
                throw new ArgumentException($"Invalid data value for {Id.ToLogString()}: {batLevel}, should be <0;100>");
            }

            BatteryLevel = batLevel;
        }
    }
}
