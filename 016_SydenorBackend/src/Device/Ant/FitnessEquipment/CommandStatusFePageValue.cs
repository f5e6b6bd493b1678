/*
 * Decodes the command-status response page, where byte 1 names the last control page sent and byte
 * 3 holds its status. Only when the status is Pass are the echoed parameters, taken from byte 1
 * onward, parsed into the params type that matches the command. Any other command or status leaves
 * all three params properties null. The status is also mapped onto the generic command response
 * code.
 */
using System;
using System.Linq;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public class CommandStatusFePageValue : BaseFePageValue
	{
		public PowerParams TargetPower { get; private set; }

		public TrackParams TargetTrack { get; private set; }

		public WindParams WindParams { get; private set; }

		public FePage LastCommandId { get; }

		public CommandStatus CommandStatus { get; }

		public CommandStatusFePageValue(byte[] data) : base(data)
		{
			CheckPage(AntPlusCommonPage.CommandStatusResponse0X47);

			LastCommandId = (FePage)data.ToUInt8(1);
			CommandStatus = (CommandStatus)data.ToUInt8(3);

			if (CommandStatus == CommandStatus.Pass)
			{
				ReadStatus(LastCommandId);
			}
		}

		public override Commands.CommandResponseCode ToDeviceCommandResponseCode()
		{
			// Fail, Rejected, Pending and Uninitialized all report OperationFailed, and a status
			// value outside the enum throws.
			return CommandStatus switch
			{
				CommandStatus.Pass => Commands.CommandResponseCode.Success,
				CommandStatus.NotSupported => Commands.CommandResponseCode.NotSupported,
				CommandStatus.Fail or CommandStatus.Rejected or CommandStatus.Pending or CommandStatus.Uninitialized => Commands.CommandResponseCode.OperationFailed,
				_ => throw new ArgumentOutOfRangeException(nameof(CommandStatus), $"Unknown command response: {CommandStatus}")
			};
		}

		private void ReadStatus(FePage pages)
		{
			switch (pages)
			{
				case FePage.TargetPowerControlPage0X31:
					TargetPower = new PowerParams(RawData.Skip(1).ToArray());
					break;
				case FePage.WindResistanceControlPage0X32:
					WindParams = new WindParams(RawData.Skip(1).ToArray());
					break;
				case FePage.TrackResistanceControlPage0X33:
					TargetTrack = new TrackParams(RawData.Skip(1).ToArray());
					break;
			}
		}
	}
}
