/*
 * Reads the calibration offset from the two bytes at index 6, passed through SwapBytes, after the
 * message id is confirmed as Offset0X01.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public class CtfCalibrationResponseMainDataPageValue : CtfCalibrationMainDataPageValue
    {
        public ushort Offset { get; }
        public CtfCalibrationResponseMainDataPageValue(byte[] data) : base(data)
        {
            CheckCalibrationMessageId(CtfCalibrationMessageId.Offset0X01);
            Offset = BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt16(data, 6));
        }
    }
}
