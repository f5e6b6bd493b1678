/*
 * Decodes the calibration page that reports auto-zero status. The base class splits off the
 * calibration id, and the constructor rejects any other id. It then reads byte 2 as flags and
 * derives both booleans from that one byte.
 */
using Sydenor.Backend.Device.Ant.HwInterface;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class AutoZeroSupportMainDataPageValue : BaseCalibrationMainDataPageValue
    {
        public bool AutoZeroAvailable { get; }

        public bool AutoZeroOn { get; }

        public AutoZeroStatusFlags AutoZeroStatusFlags { get; }

        public AutoZeroSupportMainDataPageValue(byte[] data) : base(data)
        {
            CheckCalibrationPage(CalibrationPageId.AutoZeroSupport0X12);

            AutoZeroStatusFlags = (AutoZeroStatusFlags) BitConvertHelper.ToUInt8(data, 2);
            AutoZeroAvailable = AutoZeroStatusFlags.HasFlag(AutoZeroStatusFlags.AutoZeroEnable);
            AutoZeroOn = AutoZeroStatusFlags.HasFlag(AutoZeroStatusFlags.AutoZeroStatus);
        }
    }
}
