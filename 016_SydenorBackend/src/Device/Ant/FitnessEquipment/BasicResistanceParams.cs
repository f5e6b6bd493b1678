/*
 * Holds a basic-resistance setting and its 7-byte payload, built either from a percentage or from
 * received bytes. The hash is taken from the payload bytes, so equal payloads hash alike.
 */
using PeldaRia.Maths;
using PeldaRia.Utils;

using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public class BasicResistanceParams : BaseParams
	{
		private const int ResistanceMin = 0;
		private const int ResistanceMax = 200;
		private const double ResistanceResolution = 0.5;

		private readonly byte[] rawBytes;
		private readonly int rawHash;

		public double Resistance { get; }

		public BasicResistanceParams(double resistance)
		{
			Resistance = resistance.Clamp(0, 100);
			// Raw units are half a percent: 37.3 gives 37.3 / 0.5 = 74.6, truncated to 74. The low
			// byte of that value goes into byte 5 and the high byte into byte 6.
			int rawResistance = ((int)(Resistance / ResistanceResolution)).Clamp(0, ResistanceMax);

			rawBytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, (byte)(rawResistance & 0xFF), (byte)(rawResistance >> 8 & 0xFF) };
			rawHash = rawBytes.GetContentHashCode();
		}

		public BasicResistanceParams(byte[] data) : base(data, 0x07)
		{
			rawBytes = data;
			rawHash = rawBytes.GetContentHashCode();

			Resistance = data.ToUInt16(5) * ResistanceResolution;
		}

		public override int GetHashCode()
		{
			return rawHash;
		}

		protected override byte[] GenerateBytes() => rawBytes;
	}
}
