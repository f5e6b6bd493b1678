/*
 * Reads the product-info page into ProductInfo, with byte 1 as the hardware number, byte 2 as the
 * software number and byte 3 as the model number.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public class HeartRateProductInfoPageValue : BaseHeartRatePageValue
	{
		public ProductInfo ProductInfo { get; }

		public HeartRateProductInfoPageValue(byte[] data) : base(data)
		{
			CheckPage(HeartRatePage.ProductInfo0X03);

			ProductInfo = new ProductInfo(data[1], data[2], data[3]);
		}
	}
}
