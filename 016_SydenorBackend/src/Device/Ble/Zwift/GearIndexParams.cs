/*
 * Builds a command that sets a rear gear index and an optional front gear index. The trainer
 * confirms it on the gear-index config page rather than on the base trainer config page.
 */
using System;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	public class GearIndexParams : BaseZwiftConfigParams
	{
		public int RearGearIndex { get; }
		public int? FrontGearIndex { get; }

		private const int MinGearIndex = 0;
		private const int MaxGearIndex = 255;

		public GearIndexParams(int rearGearIndex, int? frontGearIndex, ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full) 
			: base(version,msgIdGenerator, responseOption)
		{
			RearGearIndex = rearGearIndex;
			FrontGearIndex = frontGearIndex;
			// When the version does not use the generic set, no page is assigned, so the base
			// GenerateBytes returns null for this command.
			if (!Version.UsesGenericSet())
			{
				return;
			}
			TrainerGearIndexConfig = new TrainerGearIndexConfigPage()
			{
				RearGearIdx = (uint)Math.Clamp(rearGearIndex,MinGearIndex, MaxGearIndex)
			};
			if (frontGearIndex.HasValue)
			{
				// Indices are clamped only on the wire: 300 is sent as 255 and -1 as 0, while the
				// properties keep the requested values.
				TrainerGearIndexConfig.FrontGearIdx = (uint)Math.Clamp(frontGearIndex.GetValueOrDefault(), MinGearIndex, MaxGearIndex);
			}
		}

		public override DO ConfirmationPage => DO.PageTrainerGearIndexConfig;

		public override bool NeedsUpdate(TrainerData data)
		{
			return data.NeedsGearIndexUpdate(RearGearIndex, FrontGearIndex);
		}

		public override bool MatchParams(BaseZwiftConfigParams other)
		{
			// Compares the requested indices, so 300 and 255 count as different even though both
			// send 255.
			return other is GearIndexParams p && RearGearIndex == p.RearGearIndex && FrontGearIndex == p.FrontGearIndex;
		}
	}
}
