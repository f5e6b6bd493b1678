/*
 * Decodes the general fitness-equipment data page into capability bits, equipment type, elapsed
 * time, optional distance, speed and heart rate, turning reserved invalid raw values into null.
 */
using System;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class GeneralFeDataPageValue : FeDataPageValue
    {
        private const double SpeedResolution = 0.001;

        private const int InvalidRawSpeed = 0xFFFF;

        private const int InvalidRawHeartRate = 0xFF;

        public FeGeneralCapabilitiesBits GeneralCapabilitiesBits { get; }

        public FeDeviceType FeDeviceType { get; }

        public double ElapsedTimeSeconds { get; }

        public byte? DistanceTraveledMeters { get; }

        public double? Speed { get; }

        public byte? HeartRate { get; }

        public bool IsVirtualSpeed => GeneralCapabilitiesBits.HasFlag(FeGeneralCapabilitiesBits.VirtualSpeed);

        public GeneralFeDataPageValue(byte[] data) : base(data)
        {
            CheckPage(FePage.GeneralFeData0X10);

            GeneralCapabilitiesBits = (FeGeneralCapabilitiesBits) BitConvertHelper.Lsn(data, StateByteIndex);
            FeDeviceType = (FeDeviceType) BitConvertHelper.ToUInt8(data, 1);
            // Elapsed time counts quarter steps: a raw 10 gives 2.5.
            ElapsedTimeSeconds = BitConvertHelper.ToUInt8(data, 2) / 4.0;

            // Distance is read only when the capability bits announce it; otherwise it stays null.
            if (GeneralCapabilitiesBits.HasFlag(FeGeneralCapabilitiesBits.DistanceTraveledEnabled))
            {
                DistanceTraveledMeters = BitConvertHelper.ToUInt8(data, 3);
            }

            var rawSpeed = BitConvertHelper.ToUInt16(data, 4);

            // Raw 0xFFFF means no speed. Otherwise the value is scaled by 0.001 and rounded to 3
            // decimals, a digit count derived from the resolution (ceil(log10 0.001) = -3) that
            // strips float noise: raw 10000 gives 10.0.
            Speed = rawSpeed != InvalidRawSpeed ? Math.Round(rawSpeed * SpeedResolution, -1 * (int) Math.Ceiling(Math.Log10(SpeedResolution))) : default(double?);

            var rawHr = BitConvertHelper.ToUInt8(data, 6);

            HeartRate = rawHr == InvalidRawHeartRate ? default(byte?) : rawHr;
        }
    }
}
