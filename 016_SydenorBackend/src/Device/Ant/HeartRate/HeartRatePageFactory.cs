/*
 * Maps a received heart-rate payload to its reader by the page number in byte 0, with the toggle
 * bit masked off. Four page types share the plain reader and four have their own. Any other page
 * number throws ArgumentOutOfRangeException.
 */
using System;

using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.Extensions;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public static class HeartRatePageFactory
	{
		public static BaseHeartRatePageValue ParsePage(byte[] data)
		{
			return BaseHeartRatePageValue.ParsePageType(data[0]) switch
			{
				HeartRatePage.DefaultDataPage0X00 => new CommonHeartRatePage(data),
				HeartRatePage.PreviousBeat0X04 => new CommonHeartRatePage(data),
				HeartRatePage.SwimInterval0X05 => new CommonHeartRatePage(data),
				HeartRatePage.Capabilities0X06 => new CommonHeartRatePage(data),
				HeartRatePage.CumulativeOperatingTime0X01 => new HeartRateCumulativePageValue(data),
				HeartRatePage.ManufacturerInfo0X02 => new HeartRateManufacturerPageValue(data),
				HeartRatePage.ProductInfo0X03 => new HeartRateProductInfoPageValue(data),
				HeartRatePage.BatteryStatus0X07 => new HeartRateBatteryPageValue(data),
				_ => throw new ArgumentOutOfRangeException("page", $"Unknown page for {AntDeviceType.HeartRate}"),
			};
		}
	}
}
