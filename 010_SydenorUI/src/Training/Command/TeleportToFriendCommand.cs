/*
 * Carries the data for teleporting to a friend on a route, with Type set by the constructor used.
 * The two-argument form gives TeleportToFriend with no EventId, while passing an event id gives
 * FollowFriend.
 */
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Training.Command
{
    public class TeleportToFriendCommand : IAppCommand
    {
        public TeleportType Type { get; }
        public string FriendFirebaseUid { get; }
        public int RouteId { get; }
        /// <summary>
        /// Null unless the FollowFriend constructor set it.
        /// </summary>
        public string EventId { get; }
        
        public TeleportToFriendCommand(string friendFirebaseUid, int routeId)
        {
            Type = TeleportType.TeleportToFriend;
            FriendFirebaseUid = friendFirebaseUid;
            RouteId = routeId;
        }
        
        public TeleportToFriendCommand(string friendFirebaseUid, int routeId, string eventId)
        {
            Type = TeleportType.FollowFriend;
            FriendFirebaseUid = friendFirebaseUid;
            RouteId = routeId;
            EventId = eventId;
        }

        public enum TeleportType
        {
            TeleportToFriend,
            FollowFriend
        }
    }
}
