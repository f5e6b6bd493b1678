/*
 * Holds a crank length and converts it to and from a 16-bit raw value that counts half units, e.g.
 * raw 345 is 172.5.
 */
using System;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
	public class CrankLengthParams : BaseParams
	{
		public double CrankLength { get; private set; }

		public CrankLengthParams(double crankLength)
		{
			CrankLength = crankLength;
		}

		public CrankLengthParams(byte[] data, int requiredSize) : base(data, requiredSize)
		{
			CrankLength = BitConvertHelper.ToInt16(data, 0) / 2.0f;
		}

		protected override byte[] GenerateBytes()
		{
			var writer = new MemoryStreamWriter(2);
			// Math.Round rounds halves to even, so 172.25 doubles to 344.5 and is written as 344.
			writer.Write((ushort)Math.Round(CrankLength * 2));
			return writer.GetBytes();
		}
	}
}
