/*
 * Carries a client's connection request and writes or reads its fields in a fixed order, gated by
 * the version argument, so both sides must pass the same version for the layouts to match.
 */
using LiteNetLib.Utils;
using System.Text;

namespace MPCommon.Messages
{
    public class ConnectRequestMessage : IMPNetSerializable
    {
        public uint ProtocolVersion { get; set; }
        public string AppId { get; set; }
        public RoomId RoomId { get; set; }
        public bool WatchMode { get; set; }
        public string SessionId { get; set; }

        /// <summary>
        /// Multiplayer event start time in Ticks, UTC
        /// </summary>
        public long EventStartTimeUtcTicks { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(ProtocolVersion);
            w.Put(AppId);
            RoomId.Serialize(w, version);
            w.Put(WatchMode);

            // SessionId goes on the wire only from version 1, and the event start ticks only from
            // version 4, so a version 0 message holds just the first four fields.
            if (version >= 1)
            {
                w.Put(SessionId);
            }

            if (version >= 4)
            {
                w.Put(EventStartTimeUtcTicks);
            }
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            ProtocolVersion = r.GetUInt();
            AppId = r.GetString();
            RoomId = RoomId.Deserialize(r, version);
            WatchMode = r.GetBool();

            if (version >= 1)
            {
                SessionId = r.GetString();
            }

            if (version >= 4)
            {
                EventStartTimeUtcTicks = r.GetLong();
            }
            else
            {
                // Older versions send no start time, so the field is set to 0 instead of keeping
                // any earlier value.
                EventStartTimeUtcTicks = 0;
            }
        }
    }
}
