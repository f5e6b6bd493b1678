/*
 * Holds rider and bike weight for an Elite trainer, clamped on construction to 0–150 and 0–50. It
 * encodes them as two bytes, rider weight first.
 */
using System;
using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ble.Elite
{
	public class SystemWeightParams : BaseParams
	{
		// Rider Weight bounds (minimum and maximum)
		private const double RiderWeightMin = 0.0;
		private const double RiderWeightMax = 150.0;
		public double RiderWeight { get; }

		// Bike Weight bounds (minimum and maximum)
		private const double BikeWeightMin = 0.0;
		private const double BikeWeightMax = 50.0;
		public double BikeWeight { get; }

		public SystemWeightParams(IDeviceEnvironment environment)
			: this(environment.UserWeight, environment.BikeWeight)
		{

		}

		public SystemWeightParams(double userWeight, double bikeWeight)
		{
			// The clamp keeps both rounded values within a byte, so the casts in GenerateBytes
			// cannot wrap.
			RiderWeight = userWeight.Clamp(RiderWeightMin, RiderWeightMax);
			BikeWeight = bikeWeight.Clamp(BikeWeightMin, BikeWeightMax);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (RiderWeight.GetHashCode() * 397) ^ BikeWeight.GetHashCode();
			}
		}

		protected override byte[] GenerateBytes()
		{
			var writer = new Utils.IO.MemoryStreamWriter();

			// Math.Round rounds halves to even, e.g. 72.5 gives 72 and 73.5 gives 74.
			writer.Write((byte)Math.Round(RiderWeight));
			writer.Write((byte)Math.Round(BikeWeight));

			return writer.GetBytes();
		}
	}
}
