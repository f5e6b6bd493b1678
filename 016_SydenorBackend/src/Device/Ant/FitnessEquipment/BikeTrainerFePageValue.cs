/*
 * Decodes the trainer-specific FE data page into cadence, instantaneous power with its accumulated
 * counters, and the trainer flags. The general status comes from the base class.
 */
using Sydenor.Backend.Device.Ant.Common;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public class BikeTrainerFePageValue : FeDataPageValue
	{
		public FeTrainerFlagsBits TrainerFlagsBits { get; }

		public byte? Cadence { get; }

		public int? InstantPower
		{
			get;
		}

		public AccumulatedPower AccumulatedPower { get; }

		private const int InvalidRawPower = 0xFFF;

		public BikeTrainerFePageValue(byte[] data) : base(data)
		{
			CheckPage(FePage.SpecificTrainerBikePage0X19);

			byte rawAccPower = data.ToUInt8(1);
			byte rawCadence = data.ToUInt8(2);
			Cadence = rawCadence != 0xFF ? rawCadence : null;
			ushort rawAccTime = data.ToUInt16(3);
			int rawInstantPower = data.ToUInt12(5);
			// A raw 12-bit value of 0xFFF marks power as invalid and leaves both InstantPower and
			// AccumulatedPower null.
			if (rawInstantPower != InvalidRawPower)
			{
				InstantPower = rawInstantPower;
				AccumulatedPower = new AccumulatedPower(rawAccPower, rawAccTime);
			}
			data.Msn(6);
			TrainerFlagsBits = (FeTrainerFlagsBits)data.Lsn(7);
		}
	}
}
