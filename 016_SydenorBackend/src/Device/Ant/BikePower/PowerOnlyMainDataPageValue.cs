/*
 * Parses the standard power-only page. Byte 1 is the event count, byte 2 is pedal balance, byte 3
 * is cadence, bytes 4–5 are accumulated power and bytes 6–7 are instant power. A value of 0xFF in
 * byte 2 or byte 3 leaves that property null.
 */
using Sydenor.Backend.Device.Ant.Common;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class PowerOnlyMainDataPageValue : BaseBikePowerPageValue
    {
        public byte? Cadence { get; }

        public ushort InstantPower { get; }

        public AccumulatedPower AccumulatedPower { get; }

        public PedalBalance? PedalBalance { get; }

        private const int InvalidRawPedalPower = 0xFF;

        private const int InvalidRawCadence = 0xFF;

        public PowerOnlyMainDataPageValue(byte[] data) : base(data)
        {
            CheckPage(BikePowerPage.StandardPowerOnly0x10);

            var eventCount = BitConvertHelper.ToUInt8(data, 1);

            var rawPedalPower = BitConvertHelper.ToUInt8(data, 2);
            if (rawPedalPower != InvalidRawPedalPower)
            {
                // If the top bit is set the source is RightPedal, and otherwise it is Unknown. The
                // low 7 bits are the percentage, so 0xB2 gives RightPedal with 0x32, which is 50.
                var source = (rawPedalPower & 0x80) != 0
                    ? PedalBalanceSource.RightPedal
                    : PedalBalanceSource.Unknown;

                int contribution = rawPedalPower & 0x7F;

                // Seven bits can reach 127, so the clamp keeps values above 100 from making the
                // PedalBalance constructor throw.
                PedalBalance = new PedalBalance(
                    VTMath.Clamp(contribution, 0, 100),
                    source);
            }
            var cadence = BitConvertHelper.ToUInt8(data, 3);
            if (cadence != InvalidRawCadence)
            {
                Cadence = cadence;
            }
            var accumulatedPower = BitConvertHelper.ToUInt16(data, 4);
            InstantPower = BitConvertHelper.ToUInt16(data, 6);
            
            AccumulatedPower = new AccumulatedPower(eventCount, accumulatedPower);
        }
    }
}
