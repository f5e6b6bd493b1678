/*
 * Sets up a receive channel from its configuration. The type, channel id, frequency and period are
 * set in that order, then both search timeouts, and then the channel is opened. A failed open
 * throws ANT_Exception. Responses are reported under the device id taken from each response's
 * extended data.
 */
using ANT_Managed_Library;

namespace Sydenor.Backend.Device.Ant.HwInterface.Win
{
	public class ScanChannel : BaseAntChannel
	{
		private const uint scanTimeout = 33;

		public ScanChannel(ANT_Device device, ChannelConfiguration config) : base(device, config)
		{
			channel.assignChannelExt((ANT_ReferenceLibrary.ChannelType)config.ChannelType, config.Network, (ANT_ReferenceLibrary.ChannelTypeExtended)config.ChannelTypeExtended, scanTimeout);
			channel.setChannelID(config.DeviceNumber, config.PairingEnabled, config.DeviceTypeId, config.TransmissionTypeId, scanTimeout);
			channel.setChannelFreq(config.RadioFreq, scanTimeout);
			channel.setChannelPeriod(config.ChannelPeriod, scanTimeout);
			// Both search timeouts use byte.MaxValue, which is 255.
			channel.setLowPrioritySearchTimeout(byte.MaxValue, scanTimeout);
			channel.setChannelSearchTimeout(byte.MaxValue, scanTimeout);

			if (!channel.openChannel(scanTimeout))
			{
				throw new ANT_Exception("Unable to open Scan ScanChannel");
			}
		}

		protected override void DoDispose()
		{
			// The channel is closed and then unassigned before the base release so the channel
			// number can be assigned again.
			channel?.closeChannel(scanTimeout);
			channel?.unassignChannel(scanTimeout);
			base.DoDispose();
		}

		protected override void DoInvokeResponse(AntResponse response)
		{
			SafeInvoke(channelResponseEvent, response.GetDeviceIdFromExt(), response);
		}
	}
}
