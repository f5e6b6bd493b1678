// Stand-in for ANT_Managed_Library.ANT_ReferenceLibrary (the ANT+ USB stick library): the message,
// event and setting codes the code names; each value is the code its name ends with.
using System;

namespace ANT_Managed_Library
{
    public static class ANT_ReferenceLibrary
    {
        public enum ANTMessageID : byte
        {
            VERSION_0x3E = 0x3E,
            RESPONSE_EVENT_0x40 = 0x40,
            UNASSIGN_CHANNEL_0x41 = 0x41,
            ASSIGN_CHANNEL_0x42 = 0x42,
            CHANNEL_MESG_PERIOD_0x43 = 0x43,
            CHANNEL_SEARCH_TIMEOUT_0x44 = 0x44,
            CHANNEL_RADIO_FREQ_0x45 = 0x45,
            NETWORK_KEY_0x46 = 0x46,
            OPEN_CHANNEL_0x4B = 0x4B,
            CLOSE_CHANNEL_0x4C = 0x4C,
            REQUEST_0x4D = 0x4D,
            BROADCAST_DATA_0x4E = 0x4E,
            ACKNOWLEDGED_DATA_0x4F = 0x4F,
            BURST_DATA_0x50 = 0x50,
            CHANNEL_ID_0x51 = 0x51,
            EXT_BROADCAST_DATA_0x5D = 0x5D,
            EXT_ACKNOWLEDGED_DATA_0x5E = 0x5E,
            EXT_BURST_DATA_0x5F = 0x5F,
            SET_LP_SEARCH_TIMEOUT_0x63 = 0x63,
            RX_EXT_MESGS_ENABLE_0x66 = 0x66,
            LIB_CONFIG_0x6E = 0x6E,
            STARTUP_MESG_0x6F = 0x6F
        }

        public enum ANTEventID : byte
        {
            EVENT_RX_SEARCH_TIMEOUT_0x01 = 0x01,
            EVENT_RX_FAIL_0x02 = 0x02,
            EVENT_TX_0x03 = 0x03,
            EVENT_TRANSFER_RX_FAILED_0x04 = 0x04,
            EVENT_TRANSFER_TX_COMPLETED_0x05 = 0x05,
            EVENT_TRANSFER_TX_FAILED_0x06 = 0x06,
            EVENT_CHANNEL_CLOSED_0x07 = 0x07,
            EVENT_RX_FAIL_GO_TO_SEARCH_0x08 = 0x08,
            EVENT_CHANNEL_COLLISION_0x09 = 0x09,
            EVENT_TRANSFER_TX_START_0x0A = 0x0A,
            CHANNEL_IN_WRONG_STATE_0x15 = 0x15,
            INVALID_MESSAGE_0x28 = 0x28
        }

        // The channel type byte given when a channel is assigned; the stand-in keeps it as given.
        public enum ChannelType : byte
        {
        }

        // The extended assignment byte given when a channel is assigned; kept as given.
        public enum ChannelTypeExtended : byte
        {
        }

        // What the stick adds after the 8 data bytes of a received message.
        [Flags]
        public enum LibConfigFlags : byte
        {
            MESG_OUT_INC_RSSI_0x40 = 0x40,
            MESG_OUT_INC_DEVICE_ID_0x80 = 0x80
        }

        public enum RequestMessageID : byte
        {
            VERSION_0x3E = 0x3E
        }

        // The outcome of a send that waits for the other side.
        public enum MessagingReturnCode : byte
        {
            Fail = 0,
            Pass = 1
        }
    }
}
