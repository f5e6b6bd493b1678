// Stand-in for ANT_Managed_Library.ANT_Response (the ANT+ USB stick library): one message from the
// stick. messageContents starts with the channel number; in a response event, byte 1 is the id of
// the message answered and byte 2 the event code.
using System;

namespace ANT_Managed_Library
{
    public class ANT_Response
    {
        public byte antChannel;
        public DateTime timeReceived;
        public byte responseID;
        public byte[] messageContents;

        public ANT_Response(byte antChannel, DateTime timeReceived, byte responseID, byte[] messageContents)
        {
            this.antChannel = antChannel;
            this.timeReceived = timeReceived;
            this.responseID = responseID;
            this.messageContents = messageContents;
        }

        public ANT_ReferenceLibrary.ANTMessageID getMessageID() =>
            (ANT_ReferenceLibrary.ANTMessageID)messageContents[1];

        public ANT_ReferenceLibrary.ANTEventID getChannelEventCode() =>
            (ANT_ReferenceLibrary.ANTEventID)messageContents[2];
    }
}
