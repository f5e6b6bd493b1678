/*
 * Builds a virtual gear ratio command. Depending on the protocol version, the scaled ratio goes
 * into the generic simulation page or into the bike simulation block of a TrainerConfigSet.
 */
using PeldaRia.Maths;
using System;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	public class GearRatioParams : BaseZwiftConfigParams
	{
		public double GearRatio { get; }

		private readonly uint scaledGearRatio;

		private const double MinGearRatio = 0.0;
		private const double MaxGearRatio = 6.0;
		private const double GearRatioScale = 10000;

		public GearRatioParams(double gearRatio, ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full) 
			: base(version, msgIdGenerator, responseOption)
		{
			// The ratio is rounded to two decimals, clamped to 0..6 and scaled by 10000: 1.503
			// becomes 1.5 and is sent as 15000, and 7.0 is sent as 60000.
			GearRatio = VTMath.Clamp(Math.Round(gearRatio, 2), MinGearRatio, MaxGearRatio);
			scaledGearRatio = ToScaledUInt(GearRatio, MinGearRatio, MaxGearRatio, GearRatioScale);
			if (Version.UsesGenericSet())
			{
				SimParam = new TrainerSimulationParam()
				{
					SimulatedVirtualGearRatio = scaledGearRatio
				};
			}
			else
			{
				TrainerConfig = new TrainerConfigSet()
				{
					BikeSim = new TrainerBikeSim()
					{
						SimulatedVirtualGearRatio = scaledGearRatio,
					}
				};
			}
		}

		public override bool MatchParams(BaseZwiftConfigParams other)
		{
			// Matching uses the wire value, so ratios that round to the same hundredth count as
			// the same command.
			return other is GearRatioParams p && scaledGearRatio == p.scaledGearRatio;
		}

		public override bool NeedsUpdate(TrainerData data)
		{
			return data.NeedsGearRatioUpdate(GearRatio);
		}
	}
}
