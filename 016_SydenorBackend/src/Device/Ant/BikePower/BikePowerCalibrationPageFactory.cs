/*
 * Picks the calibration page class from the sub-id in byte 1. Request and custom-parameter ids
 * return null, and any id not listed throws.
 */
using System;
using Sydenor.Backend.Device.Ant.BikePower.Ctf;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public static class BikePowerCalibrationPageFactory
    {
        public static BaseCalibrationMainDataPageValue ParsePage(byte[] data)
        {
            // This uses the calibration-level ParsePageType, which reads the sub-id rather than
            // byte 0; each page constructor checks byte 0 later.
            var calibrationPageType = BaseCalibrationMainDataPageValue.ParsePageType(data[1]);

            switch (calibrationPageType)
            {
                case CalibrationPageId.CtfPowerSensorDefinedMessage0X10:
                    return new CtfCalibrationResponseMainDataPageValue(data);
                case CalibrationPageId.AutoZeroSupport0X12:
                    return new AutoZeroSupportMainDataPageValue(data);
                case CalibrationPageId.CalibrationResponseManualZeroSuccessful0XAC:
                case CalibrationPageId.CalibrationResponseFailed0XAF:
                    return new GeneralCalibrationResponseMainDataPageValue(data);
                case CalibrationPageId.CalibrationRequestManualZero0XAA:
                case CalibrationPageId.CalibrationRequestAutoZeroConfiguration0XAB:
                case CalibrationPageId.CustomCalibrationParameterRequest0XBA:
                case CalibrationPageId.CustomCalibrationParameterResponse0XBB:
                case CalibrationPageId.CustomCalibrationParameterUpdate0XBC:
                case CalibrationPageId.CustomCalibrationParameterUpdateResponse0XBD:
                    // This null is returned unchanged by BikePowerPageFactory.ParsePage, so its
                    // caller receives null for these ids as well.
                    return null;
                default:
                    throw new ArgumentException($"Unhandled {nameof(BikePowerPage)}: {calibrationPageType}");
            }
        }
    }
}
