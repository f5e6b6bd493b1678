using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// One rider's time at a split (the finish is split 0).
    /// </summary>
    public class SplitResult : IMPNetSerializable
    {
        public int PeerId { get; set; }

        /// <summary>
        /// Milliseconds.
        /// </summary>
        public uint Time { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(PeerId);
            w.Put(Time);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            PeerId = r.GetInt();
            Time = r.GetUInt();
        }
    }
}
