using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Asks the server for the results of split Index.
    /// </summary>
    public class SplitResultsRequestMesage : IMPNetSerializable
    {
        public short Index { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(Index);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            Index = r.GetShort();
        }
    }
}
