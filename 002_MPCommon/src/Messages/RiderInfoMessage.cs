using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// The own rider's profile, sent to the server.
    /// </summary>
    public class RiderInfoMessage : IMPNetSerializable
    {
        public RiderInfo Rider { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            Rider.Serialize(w, version);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            Rider = new RiderInfo();
            Rider.Deserialize(r, version);
        }
    }
}
