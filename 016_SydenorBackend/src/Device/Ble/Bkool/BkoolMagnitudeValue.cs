/*
 * Parses the Bkool magnitude notification. Bytes 0–1 hold the power as little-endian, bytes 2–3
 * hold the speed in thousandths and byte 4 holds the cadence. For example, speed bytes 0xA8 0x61
 * give 25000, which becomes 25.0. Bytes past the fifth are ignored.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public class BkoolMagnitudeValue: SuccessOnlyCharacteristicValue
    {
        public int Power { get; }
        public double Speed { get; }
        public int Cadence { get; }

        public BkoolMagnitudeValue(byte[] data) : base(BleApi.Characteristics.BkoolMagnitude, data)
        {
            if (data == null || data.Length < 5)
            {
                throw new ArgumentException(
                    $"Invalid data for {Id.ToLogString()} - insufficient bytes.", nameof(data));
            }

            Power = (data[1] << 8) | data[0];
            var bkoolSpeed = (data[3] << 8) | data[2];
            Speed = bkoolSpeed / 1000.0d;
            Cadence = data[4];
        }
    }
}
