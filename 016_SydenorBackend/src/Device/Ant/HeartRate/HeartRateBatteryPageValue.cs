/*
 * Reads the battery-status heart-rate page, building BatteryStatus from bytes 1, 2 and 3.
 */
using Sydenor.Backend.Device.Ant.Common;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
    public class HeartRateBatteryPageValue : BaseHeartRatePageValue
	{
		public BatteryStatus BatteryStatus { get; }

		public HeartRateBatteryPageValue(byte[] data) : base(data)
		{
			CheckPage(HeartRatePage.BatteryStatus0X07);

			BatteryStatus = new BatteryStatus(data[1], data[2], data[3]);
		}
	}
}
