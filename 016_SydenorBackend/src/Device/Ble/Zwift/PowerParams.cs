/*
 * Builds an ERG power command. Depending on the protocol version, the target in watts goes into
 * ErgPower of the generic simulation page or of a TrainerConfigSet.
 */
using PeldaRia.Maths;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	public class PowerParams : BaseZwiftConfigParams
	{
		public int Power { get; }

		private readonly uint scaledPower;

		private const int MinPowerWatts = 0;
		private const int MaxPowerWatts = 2200;


		public PowerParams(int power, ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full) 
			: base(version, msgIdGenerator, responseOption)
		{
			// Power is clamped before it is stored, so a 2500 W request is both sent and reported
			// as 2200, and negative targets as 0.
			Power = VTMath.Clamp(power, MinPowerWatts, MaxPowerWatts);
			scaledPower = (uint)Power;
			if (Version.UsesGenericSet())
			{
				SimParam = new TrainerSimulationParam()
				{
					ErgPower = scaledPower
				};
			}
			else
			{
				TrainerConfig = new TrainerConfigSet()
				{
					ErgPower = scaledPower
				};
			}
		}

		public override bool MatchParams(BaseZwiftConfigParams other)
		{
			return other is PowerParams p && scaledPower == p.scaledPower;
		}

		public override bool NeedsUpdate(TrainerData data)
		{
			return data.NeedsPowerUpdate(Power);
		}
	}
}
