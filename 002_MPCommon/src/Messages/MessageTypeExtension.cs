/*
 * Gives the number of bytes a message of each type uses in front of its body.
 */
namespace MPCommon.Messages
{
    public static class MessageTypeExtension
    {
        public static int HeaderSize(this MessageType thiz)
        {
            switch (thiz)
            {
                case MessageType.SplitResults:
                    return 8;

                case MessageType.RidersInfo:
                case MessageType.RidersInfoRequest:
                case MessageType.RidersRuntimeData:
                    // The type short plus a uint: 2 + 4 = 6 bytes.
                    return MessageTypeSerializer.SerializedSize + sizeof(uint);
                
                default: return MessageTypeSerializer.SerializedSize;
            }
        }
    }
}
