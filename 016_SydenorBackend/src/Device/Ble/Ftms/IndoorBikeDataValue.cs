/*
 * Parses an Indoor Bike Data notification into speed, cadence, power and heart rate. The
 * constructor walks the flags in field order with a running offset. It reads the wanted fields and
 * steps over the others by their byte size, so a wrong size for any skipped field shifts every
 * later read. A value whose field is absent stays null. An IndexOutOfRangeException while reading
 * is rethrown as ArgumentException.
 */
using System;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Indoor Bike Data (0x2AD2): a 16-bit flags field, then the fields the flags mark present, in
    /// order. Instantaneous speed is present when bit 0 ("more data") is clear. Speeds are given
    /// per second in the length unit passed in (Meter: m/s) or per hour in it (Kilometer: km/h).
    /// </summary>
    public class IndoorBikeDataValue : SuccessOnlyCharacteristicValue
    {
        [Flags]
        private enum Fields : ushort
        {
            MoreData = 1 << 0,
            AverageSpeed = 1 << 1,
            InstantCadence = 1 << 2,
            AverageCadence = 1 << 3,
            TotalDistance = 1 << 4,
            ResistanceLevel = 1 << 5,
            InstantPower = 1 << 6,
            AveragePower = 1 << 7,
            ExpendedEnergy = 1 << 8,
            HeartRate = 1 << 9
        }

        public double? InstantSpeed { get; }
        public double? InstantCadence { get; }
        public int? InstantPower { get; }
        public int? HeartRate { get; }

        public IndoorBikeDataValue(byte[] data, Unit lengthUnit) : base(BleApi.Characteristics.IndoorBikeData, data)
        {
            if (data == null || data.Length < 2)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            // The unit is chosen before the flags are read, so a non-length unit throws even for
            // valid data.
            var speedUnit = lengthUnit switch
            {
                Unit.Meter => Unit.MetersPerSecond,
                Unit.Kilometer => Unit.KilometersPerHour,
                _ => throw new ArgumentOutOfRangeException(nameof(lengthUnit), lengthUnit, "A length unit is expected")
            };

            var fields = (Fields)data.ToUInt16(0);
            // Fields start after the two flag bytes; from here on, offset is the next unread byte.
            var offset = 2;
            try
            {
                // Bit 0 is inverted: a clear bit means speed is present. With flags 0x0044 (bits 2
                // and 6), speed is at bytes 2-3, cadence at 4-5 and power at 6-7. A raw speed of
                // 2500 is 25 km/h, or about 6.94 m/s for Meter.
                if (!fields.HasFlag(Fields.MoreData))
                {
                    // 0.01 km/h
                    InstantSpeed = UnitConverter.ConvertSpeed(data.ToUInt16(offset) / 100.0, Unit.KilometersPerHour, speedUnit);
                    offset += 2;
                }

                if (fields.HasFlag(Fields.AverageSpeed)) offset += 2;
                if (fields.HasFlag(Fields.InstantCadence))
                {
                    // 0.5 rpm
                    InstantCadence = data.ToUInt16(offset) / 2.0;
                    offset += 2;
                }

                if (fields.HasFlag(Fields.AverageCadence)) offset += 2;
                // Total distance is a 3-byte field, so the offset may become odd here.
                if (fields.HasFlag(Fields.TotalDistance)) offset += 3;
                if (fields.HasFlag(Fields.ResistanceLevel)) offset += 2;
                if (fields.HasFlag(Fields.InstantPower))
                {
                    // Power is signed, so negative watts are kept as read.
                    InstantPower = data.ToInt16(offset);
                    offset += 2;
                }

                if (fields.HasFlag(Fields.AveragePower)) offset += 2;
                // Total energy (2 bytes), energy per hour (2) and per minute (1).
                if (fields.HasFlag(Fields.ExpendedEnergy)) offset += 5;
                if (fields.HasFlag(Fields.HeartRate))
                {
                    // Heart rate is one byte, in bpm. It is the last field read, so any fields
                    // after it need no offset step.
                    HeartRate = data.ToUInt8(offset);
                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()}: fields missing {data.ToHexString()}.", nameof(data));
            }
        }
    }
}
