/*
 * Picks the page class for a raw speed-sensor payload by its first byte. ParsePageType masks off
 * the top bit, so 0x85 is read as 0x05. Pages 0x00, 0x01 and 0x05 share CommonSpeedPageValue, and
 * an unlisted type throws ArgumentOutOfRangeException instead of returning null.
 */
using System;

namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <summary>
    /// Provides creation of <see cref="BasePageValue"/>.
    /// </summary>
    public static class SpeedPageFactory
    {
        /// <summary>
        /// Gets <see cref="BasePageValue"/>.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BaseSpeedPageValue ParsePage(byte[] data)
        {
            // An empty array fails here on data[0] before any page type is checked.
            var type = BaseSpeedPageValue.ParsePageType(data[0]);
            switch (type)
            {
                case SpeedPage.DefaultDataPage0X00:
                case SpeedPage.CumulativeOperatingTime0X01:
                case SpeedPage.MotionAndSpeed0X05:
                    return new CommonSpeedPageValue(data);
                case SpeedPage.ManufacturerInfo0X02:
                    return new SpeedManufacturerPageValue(data);
                case SpeedPage.ProductInfo0X03:
                    return new SpeedProductInfoPageValue(data);
                case SpeedPage.BatteryStatus0X04:
                    return new SpeedBatteryPageValue(data);
                default:
                    throw new ArgumentOutOfRangeException("page", $"Unknown page for {AntDeviceType.SpeedOnly}");
            }
        }
    }
}
