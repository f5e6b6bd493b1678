/*
 * Reads the manufacturer page, taking the manufacturer id from byte 1 and a 16-bit serial from
 * byte 2. Manufacturer turns the id into text.
 */
using Sydenor.Backend.Device.Ant.Extensions;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public class HeartRateManufacturerPageValue : BaseHeartRatePageValue
	{
		public ManufacturerId RawManufacturerId { get; }

		public string Manufacturer => RawManufacturerId.ManufacturerToString();

		public ushort SerialNumber { get; }

		public HeartRateManufacturerPageValue(byte[] data) : base(data)
		{
			CheckPage(HeartRatePage.ManufacturerInfo0X02);

			RawManufacturerId = (ManufacturerId)data[1];
			SerialNumber = data.ToUInt16(2);
		}
	}
}
