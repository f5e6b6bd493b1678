/*
 * Messages write and read themselves with LiteNetLib's NetData types for a given protocol version.
 */
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Protocol definition
    /// </summary>
    public interface IMPNetSerializable
    {
        void Serialize(NetDataWriter w, uint version);
        void Deserialize(NetDataReader r, uint version);
    }
}
