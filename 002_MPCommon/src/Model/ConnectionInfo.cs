using LiteNetLib.Utils;
using MPCommon.Messages;
using System;

namespace MPCommon.Model
{
    /// <summary>
    /// Connection details for one client. SessionId may be absent and EventStartTimeUtc is
    /// nullable, so consumers must handle both cases.
    /// </summary>
    public class ConnectionInfo
    {
        // The unique identifier of the application
        public string AppId { get; set; }

        // The version of the communication protocol
        public uint ProtocolVersion { get; set; }

        // The connected room
        public RoomId Room { get; set; }

        // The endpoint
        public string Endpoint { get; set; }

        // The optional session identifier
        public string SessionId { get; set; }

        // The multiplayer event start time in UTC
        public DateTime? EventStartTimeUtc { get; set; }
    }
}
