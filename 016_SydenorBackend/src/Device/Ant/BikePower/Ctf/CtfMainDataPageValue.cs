/*
 * Parses a main data page after CheckPage confirms its page id. Byte 1 holds the update event
 * count, and the 16-bit values at indices 2, 4 and 6, each passed through SwapBytes, give the
 * torque sum, period and slope.
 */
using Sydenor.Backend.Device.Ant.Common;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public class CtfMainDataPageValue : BaseBikePowerPageValue
    {
        public CrankTorqueFrequency CrankTorqueFrequency { get; }

        public CtfMainDataPageValue(byte[] data) : base(data)
        {
            CheckPage(BikePowerPage.CtfMainData0x20);

            var updateEventCount = BitConvertHelper.ToUInt8(data, 1);
            var torqueSum = BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt16(data, 2));
            var period = BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt16(data, 4));
            var slope = BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt16(data, 6));
            CrankTorqueFrequency = new CrankTorqueFrequency(updateEventCount, torqueSum, period, slope);
        }
    }
}
