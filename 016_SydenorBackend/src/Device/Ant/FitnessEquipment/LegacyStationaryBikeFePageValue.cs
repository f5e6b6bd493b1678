/*
 * Decodes the legacy stationary bike page into cadence and instant power. Each is null when the
 * page holds the all-ones marker for its width: 0xFF for the cadence byte, 0xFFFF for the 16-bit
 * power.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class LegacyStationaryBikeFePageValue : FeDataPageValue
    {
        private const int InvalidRawCadence = 0xFF;

        private const int InvalidRawPower = 0xFFFF;

        public byte? Cadence { get; }

        public int? InstantPower { get; }

        public LegacyStationaryBikeFePageValue(byte[] data) : base(data)
        {
            CheckPage(FePage.LegacyStationaryBike0X15);

            var rawCadence = BitConvertHelper.ToUInt8(data, 4);
            Cadence = rawCadence != InvalidRawCadence ? rawCadence : default(byte?);

            var rawPower = BitConvertHelper.ToUInt16(data, 5);
            InstantPower = rawPower != InvalidRawPower ? rawPower : default(int?);
        }
    }
}
