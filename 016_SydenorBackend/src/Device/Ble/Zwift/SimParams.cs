/*
 * Builds a road simulation command from slope, wind speed and the two resistance coefficients.
 * Each value is rounded into a public property that NeedsUpdate uses, then clamped and scaled into
 * a wire integer. Depending on the protocol version, the four integers go into the generic
 * simulation page or into the environment simulation block of a TrainerConfigSet. Duplicate
 * detection compares the wire integers.
 */
using PeldaRia.Maths;
using System;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	public class SimParams : BaseZwiftConfigParams
	{
		public double WindSpeedMps { get; }

		public double Slope { get; }

		public double RollingResistanceCoefficient { get; }

		public double WindResistanceCoefficient { get; }

		private const double MinWindMps = -20.0;
		private const double MaxWindMps = 20.0;
		private const double WindScale = 100.0;

		private const double MinSlope = -20.0;
		private const double MaxSlope = 25.0;
		private const double SlopeScale = 100.0;

		private const double MinCrr = 0.0;
		private const double MaxCrr = 0.01;
		private const double CrrScale = 100000.0;

		private const double MinCw = 0.0;
		private const double MaxCw = 2.0;
		private const double CwScale = 10000.0;

		private readonly int scaledWindSpeedMps;
		private readonly int scaledSlope;
		private readonly uint scaledRollingResistanceCoefficient;
		private readonly uint scaledWindResistanceCoefficient;

		/// <summary>
		/// Takes slope and wind resistance from the mode parameters, but rolling resistance and
		/// wind speed from the device environment.
		/// </summary>
		public SimParams(
			SimModeParameters parameters, 
			IDeviceEnvironment deviceEnvironment,
			ZwiftProtocolVersion version, 
			IMsgIdGenerator msgIdGenerator, 
			ResponseOptions responseOption = ResponseOptions.Full)
			: this(
				parameters.Slope, 
				parameters.WindResistanceCoefficient, 
				deviceEnvironment.RollingResistanceCoefficient, 
				deviceEnvironment.WindSpeed, 
				version, 
				msgIdGenerator, 
				responseOption
			)
		{
		}

		public SimParams(
			double slope,
			double windResistanceCoefficient,
			double rollingResistanceCoefficient,
			double windSpeedMps,
			ZwiftProtocolVersion version, 
			IMsgIdGenerator msgIdGenerator, 
			ResponseOptions responseOption = ResponseOptions.Full) : base(version, msgIdGenerator, responseOption)
		{
			WindSpeedMps = Math.Round(windSpeedMps, 2);
			// Slope is multiplied by 100 before rounding, so 0.05 becomes 5 and is sent as 500. A
			// slope of 0.3 becomes 30, which the clamp limits to 25 and sends as 2500, while the
			// property keeps 30.
			Slope = Math.Round(slope * 100, 2);
			RollingResistanceCoefficient =Math.Round(rollingResistanceCoefficient, 5);
			WindResistanceCoefficient = Math.Round(windResistanceCoefficient, 4);

			// For example, a 3.5 m/s wind is sent as 350 and a Cw of 0.5 as 5000. Wind outside
			// -20..20 m/s and Crr above 0.01 are clamped first, and truncation drops any fraction
			// left after scaling.
			scaledWindSpeedMps = ToScaledInt(WindSpeedMps, MinWindMps, MaxWindMps, WindScale);
			scaledSlope = ToScaledInt(Slope, MinSlope, MaxSlope, SlopeScale);
			scaledRollingResistanceCoefficient = ToScaledUInt(RollingResistanceCoefficient, MinCrr, MaxCrr, CrrScale);
			scaledWindResistanceCoefficient = ToScaledUInt(WindResistanceCoefficient, MinCw, MaxCw, CwScale);

			if (Version.UsesGenericSet())
			{
				SimParam = new TrainerSimulationParam()
				{
					SimulatedWind = scaledWindSpeedMps,
					SimulatedGrade = scaledSlope,
					SimulatedCRR = scaledRollingResistanceCoefficient,
					SimulatedCW = scaledWindResistanceCoefficient
				};
			}
			else
			{
				TrainerConfig = new TrainerConfigSet()
				{
					EnvSim = new TrainerEnvSim()
					{
						SimulatedWind = scaledWindSpeedMps,
						SimulatedGrade = scaledSlope,
						SimulatedCRR = scaledRollingResistanceCoefficient,
						SimulatedCW = scaledWindResistanceCoefficient,
					}
				};
			}
		}

		public override bool MatchParams(BaseZwiftConfigParams other)
		{
			return other is SimParams p 
				&& scaledWindSpeedMps == p.scaledWindSpeedMps 
				&& scaledSlope == p.scaledSlope 
				&& scaledRollingResistanceCoefficient == p.scaledRollingResistanceCoefficient 
				&& scaledWindResistanceCoefficient == p.scaledWindResistanceCoefficient;
		}

		public override bool NeedsUpdate(TrainerData data)
		{
			// Passes the rounded but unclamped values, so an out-of-range request is compared as
			// it was requested, not as it was sent.
			return data.NeedsSimUpdate(WindSpeedMps, Slope, RollingResistanceCoefficient, WindResistanceCoefficient);
		}
	}
}
