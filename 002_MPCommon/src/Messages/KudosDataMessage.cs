/*
 * Carries a kudos type, sent as a 2-byte short, and a peer id, sent as an int.
 */
using System;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public class KudosDataMessage : IMPNetSerializable
    {
        public KudosType Type { get; set; }
        public int PeerId { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put((short)Type);
            w.Put(PeerId);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            // A value that is not defined in KudosType is stored as 0 instead of as an undefined
            // enum value.
            int typeData = r.GetShort();
            Type = (KudosType)(Enum.IsDefined(typeof(KudosType), typeData) ? typeData : 0);

            PeerId = r.GetInt();
        }
    }
}
