using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Results of one split (Index); the header is the type, the index and the result count.
    /// </summary>
    public class SplitResultsMessage : IMPNetSerializable, IRecyclable
    {
        public short Index { get; set; }

        public List<SplitResult> Results { get; } = new List<SplitResult>();

        public bool IsEmpty => Results.Count == 0;

        public void Recycle()
        {
            Index = 0;
            Results.Clear();
        }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(Index);
            w.PutCollection(version, Results);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            Index = r.GetShort();
            r.GetCollection(version, Results);
        }
    }
}
