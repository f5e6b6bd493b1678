using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Profiles of riders in the room, sent by the server.
    /// </summary>
    public class RidersInfoMessage : IMPNetSerializable
    {
        public List<RiderInfo> Riders { get; } = new List<RiderInfo>();

        public void Serialize(NetDataWriter w, uint version)
        {
            w.PutCollection(version, Riders);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            r.GetCollection(version, Riders);
        }
    }
}
