/*
 * Parses the one-byte sensor location characteristic into the SensorLocation enum. A null or
 * wrong-length input throws, with the bytes in hex in the message.
 */
using System;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public class SensorLocationValue: SuccessOnlyCharacteristicValue
    {
        public SensorLocation SensorLocation { get; }
        
        public SensorLocationValue(byte[] data) : base(BleApi.Characteristics.SensorLocation, data)
        {
            if (data == null || data.Length != 1)
            {
                throw new ArgumentException(
                    $"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            // The byte is cast without a range check, so an unlisted code becomes an unnamed enum
            // value.
            SensorLocation = (SensorLocation)data.ToUInt8(0);
        }
    }
}
