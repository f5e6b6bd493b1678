/*
 * Parses the calibration success and failure responses and accepts either sub-id. It then reads
 * the same auto-zero flags byte as the auto-zero support page, plus a signed 16-bit value from
 * bytes 6–7.
 */
using System;
using Sydenor.Backend.Device.Ant.HwInterface;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class GeneralCalibrationResponseMainDataPageValue : BaseCalibrationMainDataPageValue
    {
        public bool AutoZeroAvailable { get; }

        public bool AutoZeroOn { get; }

        /// <summary>
        /// This hides the base CalibrationData byte array with a signed value, so code typed as the
        /// base class still sees the raw bytes from index 2.
        /// </summary>
        public short CalibrationData { get; }

        public AutoZeroStatusFlags AutoZeroStatusFlags { get; }

        public GeneralCalibrationResponseMainDataPageValue(byte[] data) : base(data)
        {
            if (CalibrationPageId != CalibrationPageId.CalibrationResponseManualZeroSuccessful0XAC &&
                CalibrationPageId != CalibrationPageId.CalibrationResponseFailed0XAF)
            {
                throw new ArgumentException(
                    $"Mismatching calibration page reader used, id: {CalibrationPageId}, " +
                    $"should be: {CalibrationPageId.CalibrationResponseManualZeroSuccessful0XAC} or " +
                    $"{CalibrationPageId.CalibrationResponseFailed0XAF}");
            }
            
            AutoZeroStatusFlags = (AutoZeroStatusFlags) BitConvertHelper.ToUInt8(data, 2);
            AutoZeroAvailable = AutoZeroStatusFlags.HasFlag(AutoZeroStatusFlags.AutoZeroEnable);
            AutoZeroOn = AutoZeroStatusFlags.HasFlag(AutoZeroStatusFlags.AutoZeroStatus);
            CalibrationData = BitConvertHelper.ToInt16(data, 6);
        }
    }
}
