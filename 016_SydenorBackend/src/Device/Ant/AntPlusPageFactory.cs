/*
 * Sends raw 8-byte ANT+ payloads to page parsers. ParsePage chooses a parser from the device type
 * of the channel, and ParseAntPlusCommonPage chooses one from the page number in byte 0, which is
 * shared across device types. Callers must handle null, which means either an unsupported device
 * type or a common page that is recognised but not parsed.
 */
using System;
using Sydenor.Backend.Device.Ant.BikePower;
using Sydenor.Backend.Device.Ant.Cadence;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ant.HeartRate;
using Sydenor.Backend.Device.Ant.Speed;
using Sydenor.Backend.Device.Ant.SpeedAndCadence;
using Sydenor.Backend.Device.Ant.StrideSpeedAndDistance;

namespace Sydenor.Backend.Device.Ant
{
    public static class AntPlusPageFactory
    {
        public static BasePageValue ParsePage(AntDeviceType deviceType, byte[] data)
        {
            // Device types with no case, such as Hub or RemoteControl, return null instead of
            // throwing.
            switch (deviceType)
            {
                case AntDeviceType.HeartRate:
                {
                    return HeartRatePageFactory.ParsePage(data);
                }
                case AntDeviceType.FitnessEquipment:
                {
                    return FePageFactory.ParsePage(data);
                }
                case AntDeviceType.BikePower:
                {
                    return BikePowerPageFactory.ParsePage(data);
                }
                case AntDeviceType.CadenceOnly:
                {
                    return CadencePageFactory.ParsePage(data);
                }
                case AntDeviceType.SpeedOnly:
                {
                    return SpeedPageFactory.ParsePage(data);
                }
                case AntDeviceType.SpeedAndCadence:
                {
                    // Speed-and-cadence has only one page layout, so it is constructed directly
                    // with no per-page factory.
                    return new SpeedAndCadencePageValue(data);
                }
                case AntDeviceType.StrideSpeedAndDistance:
                {
                    return StrideSpeedAndDistance.SdmPageFactory.ParsePage(data);
                }
            }

            return null;
        }

        public static BaseAntPlusPageValue ParseAntPlusCommonPage(AntDeviceType deviceType, byte[] data)
        {
            // Byte 0 is read before any length check, so a null or empty array fails here and
            // never reaches the 8-byte check in BasePageValue.
            var type = BaseAntPlusPageValue.ParsePageType(data[0]);
            switch (type)
            {
                case AntPlusCommonPage.CommandStatusRequest0X46:
                {
                    return null;
                }
                case AntPlusCommonPage.CommandStatusResponse0X47:
                {
                    return null;
                }
                case AntPlusCommonPage.GenericCommand0X49:
                case AntPlusCommonPage.OpenChannelCommand0X4A:
                case AntPlusCommonPage.ModeSettingsPage0X4C:
                case AntPlusCommonPage.MultiManufacturerInfo0X4E:
                case AntPlusCommonPage.MultiProductInfo0X4F:
                {
                    return null;
                }
                // Only pages 0x50 and 0x51 produce a value; the other listed pages are recognised
                // and return null.
                case AntPlusCommonPage.ManufacturerIdentification0X50:
                {
                    return new ManufacturerIdentificationPageValue(deviceType, data);
                }
                case AntPlusCommonPage.ProductInformation0X51:
                {
                    return new ProductInformationPageValue(deviceType, data);
                }
                case AntPlusCommonPage.BatteryStatus0X52:
                case AntPlusCommonPage.TimeAndDate0X53:
                case AntPlusCommonPage.SubField0X54:
                case AntPlusCommonPage.ErrorDescription0X57:
                {
                    return null;
                }
                // Any byte outside the listed pages, including values the enum does not name,
                // throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
