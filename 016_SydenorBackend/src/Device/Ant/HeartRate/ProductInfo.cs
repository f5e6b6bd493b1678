/*
 * Immutable holder for the three single-byte product fields: hardware, software and model numbers.
 */
namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public readonly struct ProductInfo
	{
		public byte HwNumber { get; }

		public byte SwNumber { get; }

		public byte ModelNumber { get; }

		public ProductInfo(byte hwNumber, byte swNumber, byte modelNumber)
		{
			HwNumber = hwNumber;
			SwNumber = swNumber;
			ModelNumber = modelNumber;
		}
	}
}
