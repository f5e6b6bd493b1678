/*
 * Reads the cumulative operating time from bytes 1 to 3 and doubles it, so a raw 100 gives 200.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public class HeartRateCumulativePageValue : BaseHeartRatePageValue
	{
		public uint CumulativeOperatingTime { get; }

		public HeartRateCumulativePageValue(byte[] data) : base(data)
		{
			CheckPage(HeartRatePage.CumulativeOperatingTime0X01);

			CumulativeOperatingTime = data.ToUInt24(1) * 2u;
		}
	}
}
