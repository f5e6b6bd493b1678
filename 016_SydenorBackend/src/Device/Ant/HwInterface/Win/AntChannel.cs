/*
 * Opens one ANT radio channel on the device from a ChannelConfiguration and sends acknowledged
 * data over it. The constructor runs the whole sequence: assign, channel id, frequency, period,
 * both search timeouts and open. An object that finishes construction is therefore already open.
 * Teardown closes and unassigns the channel, and incoming responses are forwarded tagged with the
 * configured channel id.
 */
using ANT_Managed_Library;
using Sydenor.Backend.Device.Ant.Scan;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HwInterface.Win
{
    public class AntChannel : BaseAntChannel
    {
        public AntChannel(ANT_Device device, ChannelConfiguration config) : base(device, config)
        {
            ANT_ReferenceLibrary.ChannelType channelType =
                (ANT_ReferenceLibrary.ChannelType)config.ChannelType;
            
            channel.assignChannel(channelType, config.Network, 33);
            
            channel.setChannelID(
                config.DeviceNumber,
                config.PairingEnabled,
                config.DeviceTypeId,
                config.TransmissionTypeId,
                33);
            
            channel.setChannelFreq(config.RadioFreq, 33);
            channel.setChannelPeriod(config.ChannelPeriod, 33);
            channel.setLowPrioritySearchTimeout(255, 33);
            channel.setChannelSearchTimeout(255, 33);
            
            // A failure to open surfaces as ANT_Exception, which
            // AntWinHwInterface.DoConnectChannel catches to report a failed connection.
            if (!channel.openChannel(33))
            {
                throw new ANT_Exception("Unable to open channel AntChannel");
            }
        }
        
        protected override void DoDispose()
        {
            // Closed first: an open channel refuses the unassign and keeps its number assigned.
            channel?.closeChannel(33);
            channel?.unassignChannel(33);
            base.DoDispose();
        }

        /// <summary>
        /// Responses are tagged with the configured id, not one read from the message, so
        /// subscribers always see the id the channel was opened for.
        /// </summary>
        protected override void DoInvokeResponse(AntResponse response)
        {
            SafeInvoke(channelResponseEvent, Config.ChannelId, response);
        }
        
        /// <summary>
        /// WriteData runs this on a pool thread and treats only MessagingReturnCode.Pass as
        /// success.
        /// </summary>
        public MessagingReturnCode SendAcknowledgedData(byte[] data)
        {
            if (Debug) Log.Debug(
                "[{Device}] Sending data 0x{Data}", 
                Config, 
                data.ToHexString());
            return (MessagingReturnCode)
                channel.sendAcknowledgedData(data, 400);
        }
    }
}
