/*
 * Describes one ANT channel setup: user channel number, channel type, network, channel id, radio
 * frequency and period. Every setter is private, so instances come only from the static factories.
 * The device number, pairing, device type and transmission type properties read straight from
 * ChannelId.
 */
using ANT_Managed_Library;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public class ChannelConfiguration
    {
        public byte UserChannel { get; private set; }
        public ChannelType ChannelType { get; private set; }
        public ChannelTypeExtended ChannelTypeExtended { get; private set; }
        public byte Network { get; private set; }
        public AntChannelId ChannelId { get; private set; }
        public byte RadioFreq { get; private set; }
        public ushort ChannelPeriod { get; private set; }

        public ushort DeviceNumber => ChannelId.DeviceNumber;

        public bool PairingEnabled => ChannelId.PairingBit;

        public byte DeviceTypeId => (byte)ChannelId.DeviceTypeId;

        public byte TransmissionTypeId => ChannelId.TransmissionTypeId;

        /// <summary>
        /// The scan setup uses an all-zero wildcard channel id so it is not tied to one device;
        /// ChannelPeriod is left at 0.
        /// </summary>
        private static ChannelConfiguration ScanChannelConfiguration(
            byte userChannel,
            byte network,
            byte radioFrequency)
        {
            return new ChannelConfiguration
            {
                UserChannel = userChannel,
                ChannelType = ChannelType.AdvTxRxOnlyOrRxAlwaysWildCard0X40,
                ChannelTypeExtended = ChannelTypeExtended.AlwaysSearch_0x01,
                Network = network,
                ChannelId = new AntChannelId(0, 0, 0),
                RadioFreq = radioFrequency
            };
        }

        /// <summary>
        /// Uses user channel 0, which the Windows interface keeps for the background scan; its
        /// AssignChannelNumber never hands 0 to a device connection.
        /// </summary>
        public static ChannelConfiguration AntPlusScanChannelConfiguration()
        {
            return ScanChannelConfiguration(
                0, // userChannel
                0x00, // ANT+
                57 // ANT+ radio frequency
            );
        }

        /// <summary>
        /// Builds a receive-only slave channel on the ANT+ network; ChannelTypeExtended is not set
        /// and keeps its default value.
        /// </summary>
        public static ChannelConfiguration AntPlusChannelConfiguration(
            byte userChannel,
            AntChannelId channelId,
            ushort channelPeriod)
        {
            return new ChannelConfiguration
            {
                UserChannel = userChannel,
                ChannelType = ChannelType.BaseSlaveReceive0X00,
                Network = 0x00, // ANT+
                ChannelId = channelId,
                RadioFreq = 57, // ANT+
                ChannelPeriod = channelPeriod,
            };
        }

        /// <summary>
        /// The first group prints in hexadecimal, so user channel 10 appears as A, while period and
        /// frequency print in decimal.
        /// </summary>
        public override string ToString()
        {
            return $"Channel:{UserChannel:X}-{ChannelType:X}-{ChannelTypeExtended:X}-{Network:X};" + 
                   $"Radio:{ChannelPeriod}-{RadioFreq};" +
                   $"ChannelId:{ChannelId}";
        }
    }
}
