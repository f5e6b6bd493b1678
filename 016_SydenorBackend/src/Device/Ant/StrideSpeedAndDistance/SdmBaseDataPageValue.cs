/*
 * Adds the speed field shared by stride speed and distance data pages.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// #72.2.1.3 pg61
    /// </summary>
    public abstract class SdmBaseDataPageValue : SdmBasePageValue
    {
        public readonly double Speed;

        protected SdmBaseDataPageValue(byte[] data) : base(data)
        {
            // The whole part comes from BitConvertHelper.Lsn at offset 4 and the fraction from
            // byte 5 over 256, so byte 5 = 128 adds 0.5.
            var integer = BitConvertHelper.Lsn(data, 4);
            var decimals = BitConvertHelper.ToUInt8(data, 5) / 256.0;
            this.Speed = integer + decimals;
        }
    }
}
