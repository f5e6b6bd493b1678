/*
 * Builds a mass command from the device environment. Rider and bike weight always travel together,
 * either in the generic simulation page or in the bike simulation block of a TrainerConfigSet,
 * depending on the protocol version.
 */
using PeldaRia.Maths;
using System;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	public class SystemWeightParams : BaseZwiftConfigParams
	{
		public double RiderWeightInKg { get; }

		public double BikeWeightInKg { get; }

		private readonly uint scaledRiderWeightInKg;
		private readonly uint scaledBikeWeightInKg;

		private const double MinRiderWeightKg = 0.0;
		/// <summary>
		/// Dividing the uint maximum by the scale keeps the clamped rider weight, once multiplied
		/// by 100, within uint range before the cast.
		/// </summary>
		private const double MaxRiderWeightKg = uint.MaxValue / WeightScale;

		private const double MinBikeWeightKg = 0.0;
		private const double MaxBikeWeightKg = 20.0;

		private const double WeightScale =100.0;

		public SystemWeightParams(IDeviceEnvironment environment, ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full)
			: this(environment.UserWeight, environment.BikeWeight, version, msgIdGenerator, responseOption)
		{
		}

		/// <summary>
		/// The rounded weights feed the properties that NeedsUpdate compares; only the scaled
		/// copies are clamped.
		/// </summary>
		private SystemWeightParams(double userWeightInKg, double bikeWeightInKg, ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full) 
			: base(version,msgIdGenerator, responseOption)
		{
			RiderWeightInKg = Math.Round(userWeightInKg, 2);
			BikeWeightInKg = Math.Round(bikeWeightInKg, 2);
			// Example: 72.456 kg rounds to 72.46 and is sent as 7246; rider weight is clamped to
			// the non-negative range of the scaled field, bike weight to 0..20 kg.
			scaledRiderWeightInKg = ToScaledUInt(RiderWeightInKg, MinRiderWeightKg, MaxRiderWeightKg, WeightScale);
			// A 25 kg bike is sent as 2000, while BikeWeightInKg stays 25.
			scaledBikeWeightInKg = ToScaledUInt(BikeWeightInKg, MinBikeWeightKg, MaxBikeWeightKg, WeightScale);
			if (Version.UsesGenericSet())
			{
				SimParam = new TrainerSimulationParam()
				{
					SimulatedRiderMass = scaledRiderWeightInKg,
					SimulatedBikeMass = scaledBikeWeightInKg
				};
			}
			else
			{
				TrainerConfig = new TrainerConfigSet()
				{
					BikeSim = new TrainerBikeSim
					{
						SimulatedRiderMass = scaledRiderWeightInKg,
						SimulatedBikeMass = scaledBikeWeightInKg
					}
				};
			}
		}

		public override bool MatchParams(BaseZwiftConfigParams other)
		{
			// Both scaled masses must be equal for two weight commands to match.
			return other is SystemWeightParams p && scaledRiderWeightInKg == p.scaledRiderWeightInKg && scaledBikeWeightInKg == p.scaledBikeWeightInKg;
		}

		public override bool NeedsUpdate(TrainerData data)
		{
			return data.NeedsWeightUpdate(RiderWeightInKg, BikeWeightInKg);
		}
	}
}
