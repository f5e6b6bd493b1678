/*
 * Parses a Running Speed and Cadence measurement notification. Byte 0 holds the flags, bytes 1 and
 * 2 hold an unsigned 16-bit speed in 1/256 m/s, and byte 3 holds the cadence. Payloads shorter
 * than four bytes throw. Optional fields after byte 3 are not read.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Rsc
{
    public class MeasurementValue : SuccessOnlyCharacteristicValue
    {
        public MeasurementFlags Flags { get; }

        public double Speed { get; }

        public int Cadence { get; }

        public MeasurementValue(byte[] data)
            : base(BleApi.Characteristics.RscMeasurement, data)
        {
            if (data == null || data.Length < 4)
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));

            Flags = (MeasurementFlags) BitConvertHelper.ToUInt8(data, 0);
            // Worked example: a raw value of 768 gives 3.0 m/s.
            Speed = BitConvertHelper.ToUInt16(data, 1) / 256.0;
            Cadence = BitConvertHelper.ToUInt8(data, 3);
        }
    }
}
