/*
 * Sends a MessageType as a 2-byte short, and SerializedSize must stay equal to that width.
 */
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public static class MessageTypeSerializer
    {
        public const int SerializedSize = sizeof(short);
        
        public static void Put(NetDataWriter w, MessageType msg)
        {
            w.Put((short)msg);
        }

        public static MessageType Get(NetDataReader r)
        {
            return (MessageType) r.GetShort();
        }
    }
}
