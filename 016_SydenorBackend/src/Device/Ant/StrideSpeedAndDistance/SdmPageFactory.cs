/*
 * Picks the page class for a raw stride-sensor payload by its first byte, as read by
 * SdmBasePageValue.ParsePageType. Pages 0x02 and 0x03 share SdmBaseSupplementaryPageValue, and
 * 0x50 and 0x51 go to the shared ANT+ common-page parser. Any other type throws
 * ArgumentOutOfRangeException, and SdmDevice then routes each result by its type.
 */
using System;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Provides creation of <see cref="BasePageValue"/>.
    /// </summary>
    public static class SdmPageFactory
    {
        /// <summary>
        /// Gets <see cref="BasePageValue"/>.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BasePageValue ParsePage(byte[] data)
        {
            var type = SdmBasePageValue.ParsePageType(data[0]);
            switch (type)
            {
                case SdmPage.MainDataPage0X01:
                    return new SdmMainDataPageValue(data);
                case SdmPage.BaseTemplate0X02:
                case SdmPage.Calories0X03:
                    return new SdmBaseSupplementaryPageValue(data);
                case SdmPage.Capabilities0X16:
                    return new SdmCapabilitiesPageValue(data);
                case SdmPage.ManufacturerIdentification0X50:
                case SdmPage.ProductInformation0X51:
                    return AntPlusPageFactory.ParseAntPlusCommonPage(AntDeviceType.StrideSpeedAndDistance, data);
                default:
                    // This throws, so an unknown page never reaches SdmDevice, which would
                    // otherwise silently drop it.
                    throw new ArgumentOutOfRangeException("page", $"Unknown page for {AntDeviceType.StrideSpeedAndDistance}");
            }
        }
    }
}
