/*
 * Maps byte 0 of a bike power payload to a page object. Calibration pages go on to the calibration
 * factory, and each measurement page gets its own class. Manufacturer, product and battery pages
 * go to the shared common-page parser. Some pages return null, and unknown page numbers throw.
 */
using System;
using Sydenor.Backend.Device.Ant.BikePower.Ctf;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public static class BikePowerPageFactory
    {
        public static BaseAntPlusPageValue ParsePage(byte[] data)
        {
            var page = BaseBikePowerPageValue.ParsePageType(data[0]);
            switch (page)
            {
                case BikePowerPage.Calibration0x01:
                    // This can itself return null for calibration ids that have no page class.
                    return BikePowerCalibrationPageFactory.ParsePage(data);
                case BikePowerPage.StandardPowerOnly0x10:
                    return new PowerOnlyMainDataPageValue(data);
                case BikePowerPage.WheelTorqueMainData0x11:
                    return new WheelTorqueMainDataPageValue(data);
                case BikePowerPage.CrankTorqueMainData0x12:
                    return new CrankTorqueMainDataPageValue(data);
                case BikePowerPage.CtfMainData0x20:
                    return new CtfMainDataPageValue(data);
                case BikePowerPage.TeAndPs0x13:
                    // ignore now
                    return null;
                case BikePowerPage.GetAndSetparams0x02:
                case BikePowerPage.MeasurementOutput0x03:
                    // ignore now
                    return null;
                case BikePowerPage.ManufacturerIdentification0X50:
                case BikePowerPage.ProductInformation0X51:
                case BikePowerPage.BatteryStatus0X52:
                    // Page numbers shared across ANT+ profiles are parsed by the common factory
                    // rather than here.
                    return AntPlusPageFactory.ParseAntPlusCommonPage(AntDeviceType.FitnessEquipment, data);
                default:
                    // Unknown numbers throw ArgumentException instead of returning null, so
                    // callers see them as errors.
                    throw new ArgumentException($"Unhandled {nameof(BikePowerPage)}: {page}");
            }
        }
    }
}
