using ANT_Managed_Library;

namespace Sydenor.Backend.Device.Ant.HwInterface.Win
{
	/// <summary>
	/// Channel opened in scan mode from a configuration; every response is dispatched under the
	/// device id carried in the extended data rather than a fixed channel id.
	/// </summary>
	public class ScanChannel : BaseAntChannel
	{
		public ScanChannel(ANT_Device device, ChannelConfiguration config) : base(device, config)
		{
			// Passed to each setup call as the wait for the stick's reply to that command.
			const uint scanTimeout = 33;

			// Setup runs in order: assign, id, frequency, period, search timeouts, then open; the
			// channel must be assigned before any other setting is accepted.
			channel.assignChannelExt((ANT_ReferenceLibrary.ChannelType)config.ChannelType, config.Network, (ANT_ReferenceLibrary.ChannelTypeExtended)config.ChannelTypeExtended, scanTimeout);
			channel.setChannelID(config.DeviceNumber, config.PairingEnabled, config.DeviceTypeId, config.TransmissionTypeId, scanTimeout);
			channel.setChannelFreq(config.RadioFreq, scanTimeout);
			channel.setChannelPeriod(config.ChannelPeriod, scanTimeout);
			// Both search timeouts use the largest byte value so the scan keeps searching.
			channel.setLowPrioritySearchTimeout(byte.MaxValue, scanTimeout);
			channel.setChannelSearchTimeout(byte.MaxValue, scanTimeout);

			if (!channel.openChannel(scanTimeout))
			{
				throw new ANT_Exception("Unable to open Scan ScanChannel");
			}
		}

		protected override void DoDispose()
		{
			// Unassign runs before the base close and release so the channel number can be
			// assigned again.
			channel?.unassignChannel();
			base.DoDispose();
		}

		protected override void DoInvokeResponse(AntResponse response)
		{
			SafeInvoke(channelResponseEvent, response.GetDeviceIdFromExt(), response);
		}
	}
}
