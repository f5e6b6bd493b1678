/*
 * Parses a CSC measurement: one flags byte, then an optional wheel block (4-byte count, 2-byte
 * time), then an optional crank block (2-byte count, 2-byte time). The accepted lengths 1, 5, 7
 * and 11 correspond to flags only, crank only, wheel only, and both.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Csc
{
    public class MeasurementValue: SuccessOnlyCharacteristicValue
    {
        public MeasurementFlags Flags { get; }

        public WheelRevolution? WheelRevolution { get; }
        public CrankRevolution? CrankRevolution { get; }

        public MeasurementValue(byte[] data): base(BleApi.Characteristics.CscMeasurement, data)
        {
            if (data == null || (data.Length != 1 && data.Length != 5 && data.Length != 7 && data.Length != 11))
            {
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".",
                    nameof(data));
            }

            Flags = (MeasurementFlags) data.ToUInt8(0);

            // The read offset moves past the wheel block when it is present. So the crank block
            // starts at byte 7 with wheel data and at byte 1 without, as in an 11-byte packet.
            var index = 1;
            if (Flags.HasFlag(MeasurementFlags.WheelRevolution))
            {
                WheelRevolution = new WheelRevolution
                {
                    Count = data.ToUInt32(index),
                    Time = data.ToUInt16(index + 4)
                };

                index += 6;
            }

            if (Flags.HasFlag(MeasurementFlags.CrankRevolution))
            {
                CrankRevolution = new CrankRevolution
                {
                    Count = data.ToUInt16(index),
                    Time = data.ToUInt16(index + 2)
                };
            }
        }
    }
}
