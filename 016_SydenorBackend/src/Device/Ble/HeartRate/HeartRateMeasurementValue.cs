/*
 * Parses a heart rate measurement notification, reading only the flags byte and the heart rate
 * value that follows it.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.HeartRate
{
    public class HeartRateMeasurementValue : SuccessOnlyCharacteristicValue
    {
        [Flags]
        private enum HrmFlags { Format = 0x01, SensorContactStatus1 = 0x02, SensorContactStatus2 = 0x04, Energy = 0x08, RR = 0x10 }; 
    
        private enum HrmFormat { Short, Long };
        private HrmFormat Format { get; }

        public int BeatsPerMinute { get; }
        
        public HeartRateMeasurementValue(byte[] data) : base(Ble.BleApi.Characteristics.HrMeasurement, data)
        {
            if (data == null || data.Length < 2)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }
            HrmFlags flags = (HrmFlags)data.ToUInt8(0);
            // Bit 0 of the flags byte selects a one-byte or a two-byte heart rate.
            Format = flags.HasFlag(HrmFlags.Format) ? HrmFormat.Long : HrmFormat.Short;

            // In short format two bytes are enough. For example, 00 48 gives 72 beats per minute.
            if (Format == HrmFormat.Short)
            {
                BeatsPerMinute = data.ToUInt8(1);
                return;
            }
            // Long format needs a third byte, because the 16-bit value starts at offset 1.
            if (data.Length < 3)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} with long format {data.ToHexString()}.", nameof(data));
            }
            BeatsPerMinute = data.ToUInt16(1);
        }
    }
}
