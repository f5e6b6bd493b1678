using System;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Names the room a client joins: the free-ride room of a route, or the room of one event
    /// session on a route. The default value names no room.
    /// </summary>
    public struct RoomId
    {
        private readonly int routeId;
        private readonly Guid eventSessionGuid;

        private RoomId(int routeId, Guid eventSessionGuid)
        {
            this.routeId = routeId;
            this.eventSessionGuid = eventSessionGuid;
        }

        public static RoomId RoomForRoute(int routeId) => new RoomId(routeId, Guid.Empty);

        public static RoomId RoomForEvent(Guid eventSessionGuid, int routeId) => new RoomId(routeId, eventSessionGuid);

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(routeId);
            w.Put(eventSessionGuid);
        }

        public static RoomId Deserialize(NetDataReader r, uint version)
        {
            var routeId = r.GetInt();
            var eventSessionGuid = r.GetGuid();
            return new RoomId(routeId, eventSessionGuid);
        }
    }
}
