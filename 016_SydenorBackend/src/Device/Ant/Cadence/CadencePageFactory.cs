/*
 * Chooses the cadence page class from byte 0. Default, operating-time and motion pages share
 * CommonCadencePageValue, which CadenceDevice reads for cadence. Info and battery pages get their
 * own classes, and any other number throws.
 */
using System;

namespace Sydenor.Backend.Device.Ant.Cadence
{
    public static class CadencePageFactory
    {
        public static BaseCadencePageValue ParsePage(byte[] data)
        {
            var page = BaseCadencePageValue.ParsePageType(data[0]);
            switch (page)
            {
                case CadencePage.DefaultDataPage0X00:
                case CadencePage.CumulativeOperatingTime0X01:
                case CadencePage.MotionAndCadence0X05:
                    return new CommonCadencePageValue(data);
                case CadencePage.ManufacturerInfo0X02:
                    return new CadenceManufacturerPageValue(data);
                case CadencePage.ProductInfo0X03:
                    return new CadenceProductInfoPageValue(data);
                case CadencePage.BatteryStatus0X04:
                    return new CadenceBatteryPageValue(data);
                default:
                    // Unlike the bike power factory, no page returns null here; unknown numbers
                    // throw ArgumentOutOfRangeException instead.
                    throw new ArgumentOutOfRangeException(nameof(page), $"Unknown page for {AntDeviceType.CadenceOnly}");
            }
        }
    }
}
