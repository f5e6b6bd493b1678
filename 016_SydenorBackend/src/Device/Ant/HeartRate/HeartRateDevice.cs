/*
 * Drives an ANT+ heart-rate sensor. Each received heart-rate page that carries a heart rate
 * records it, while the manufacturer and product pages are kept in fields and merged into
 * DeviceInfo. The constructor registers two page requests, each retried up to five times, whose
 * done-checks are those fields turning non-null, so receiving a page ends its request. Battery
 * pages update the battery level. UpdateDeviceInfo rebuilds DeviceInfo from whichever of the two
 * pages has arrived.
 */
using System.Diagnostics.CodeAnalysis;

using Caliburn.Micro;

using NLog;

using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.HwInterface;

using PeldaRia.Logging;

using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public class HeartRateDevice : AntDevice
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private const int RequestPageRetries = 5;

		/// <summary>
		/// Debug logging needs the NLog debug level plus either the device or the ANT adapter debug
		/// setting.
		/// </summary>
		private static bool Debug => (Log.IsDebugEnabled && (Sydenor.Backend.Settings.AppConfig.Devices.DebugDeviceAdapter || Sydenor.Backend.Settings.AppConfig.Devices.DebugAntAdapter));

		private HeartRateManufacturerPageValue manufacturerInfoPageValue;

		private HeartRateProductInfoPageValue productInfoPageValue;

		public HeartRateDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, Commands.ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info,
			settings, hwInterface, commandTransformer, messenger)
		{
			// The last lambda only writes a debug log line naming the page and the channel.
			AddPageRequestCommand(new RequestPageCommandWrapper(this,
				Commands.CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(HeartRatePage.ManufacturerInfo0X02), null), () => manufacturerInfoPageValue != null, () =>
				{
					if (Debug)
					{
						Log.Debug("Unable to request page: {Manufacturer} on device {ChannelId}", HeartRatePage.ManufacturerInfo0X02, ChannelId);
					}
				}, RequestPageRetries, true));
			AddPageRequestCommand(new RequestPageCommandWrapper(this,
				Commands.CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(HeartRatePage.ProductInfo0X03), null), () => productInfoPageValue != null, () =>
				{
					if (Debug)
					{
						Log.Debug("Unable to request page: {Product} on device {ChannelId}", HeartRatePage.ProductInfo0X03, ChannelId);
					}
				}, RequestPageRetries, true));
		}

		protected override void ProcessPageValue(BasePageValue value)
		{
			switch (value)
			{
				case BaseHeartRatePageValue heartRatePageValue:
					if (heartRatePageValue.HeartRate.HasValue)
					{
						RecordValue(SydenorAttribute.HeartRate, heartRatePageValue.HeartRate.Value);
					}

					break;
			}

			// This second switch runs after the heart rate is recorded, so a battery or
			// manufacturer page still records its heart rate first.
			switch (value)
			{
				case HeartRateBatteryPageValue batteryPageValue:
					// A battery page without a level falls through to the product check below,
					// which does not match and returns.
					if (batteryPageValue.BatteryStatus.BatteryLevel.HasValue)
					{
						DeviceInfoBuilder.WithBatteryLevel(batteryPageValue.BatteryStatus.BatteryLevel.Value);

						UpdateDeviceInfo();
						return;
					}

					break;
				case HeartRateManufacturerPageValue manufacturerPageValue:
					manufacturerInfoPageValue = manufacturerPageValue;
					UpdateDeviceInfo();

					return;
			}

			if (value is not HeartRateProductInfoPageValue productPageValue)
			{
				return;
			}

			productInfoPageValue = productPageValue;
			UpdateDeviceInfo();
		}

		private void UpdateDeviceInfo()
		{
			if (manufacturerInfoPageValue != null)
			{
				_ = DeviceInfoBuilder.WithManufacturer(manufacturerInfoPageValue.Manufacturer);

				// A serial of 0 or 0xFFFF is skipped. Otherwise the serial fills the upper 16 bits
				// and the channel device number the lower ones, so 0x1234 and 0x0056 give
				// 0x12340056, which is 305397846.
				if (manufacturerInfoPageValue.SerialNumber is not (0 or 0xFFFF))
				{
					_ = DeviceInfoBuilder.WithSerial((((uint)manufacturerInfoPageValue.SerialNumber << 16) | ChannelId.DeviceNumber).ToString());
				}

				if (productInfoPageValue != null)
				{
					ModelIdentification modelIdentification = new()
					{
						RawManufacturerId = manufacturerInfoPageValue.RawManufacturerId,
						RawModelNumber = productInfoPageValue.ProductInfo.ModelNumber,
						RawHwRevision = productInfoPageValue.ProductInfo.HwNumber,
					};

					DeviceInfoBuilder.WithModel(modelIdentification.Model());
					DeviceInfoBuilder.WithHwRevision(modelIdentification.HwRevision());
					DeviceInfoBuilder.WithSwRevision(productInfoPageValue.ProductInfo.SwNumber.ToString());
				}

				DeviceInfo = DeviceInfoBuilder.Build();
			}
			else if (productInfoPageValue != null)
			{
				// Without a manufacturer page, the model and hardware revision are the raw numbers
				// written as text.
				DeviceInfoBuilder.WithModel(productInfoPageValue.ProductInfo.ModelNumber.ToString());
				DeviceInfoBuilder.WithHwRevision(productInfoPageValue.ProductInfo.HwNumber.ToString());
				DeviceInfoBuilder.WithSwRevision(productInfoPageValue.ProductInfo.SwNumber.ToString());

				DeviceInfo = DeviceInfoBuilder.Build();
			}
		}
	}
}
