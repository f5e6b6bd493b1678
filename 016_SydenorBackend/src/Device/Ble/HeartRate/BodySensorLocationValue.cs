using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.HeartRate
{
    /// <summary>
    /// Exactly one byte, cast to the BodySensorLocation enum.
    /// </summary>
    public class BodySensorLocationValue : SuccessOnlyCharacteristicValue
    {
        public BodySensorLocation SensorLocation { get; }

        public BodySensorLocationValue(byte[] data) : base(BleApi.Characteristics.BodySensorLocation, data)
        {
            if (data == null || data.Length != 1)
            {
                throw new ArgumentException(
                    $"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            SensorLocation = (BodySensorLocation)data.ToUInt8(0);
        }
    }
}
