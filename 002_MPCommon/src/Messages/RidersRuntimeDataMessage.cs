using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Runtime data of riders: the own one going out, the room's coming in.
    /// </summary>
    public class RidersRuntimeDataMessage : IMPNetSerializable, IRecyclable
    {
        public List<RiderRuntimeData> RidersData { get; } = new List<RiderRuntimeData>();

        public void Recycle()
        {
            RidersData.Clear();
        }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.PutCollection(version, RidersData);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            r.GetCollection(version, RidersData);
        }
    }
}
