/*
 * Carries a friend's status change from a server push message to the UI, copying the friend's uid,
 * the status and the entity id. Only EntityId can still be set after construction.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated;
using Sydenor.Backend.UserStatus.Model;

namespace Sydenor.Backend.Friend.Model
{
    public class FriendStatusUpdateUIMessage {
        public string CallerFirebaseUID { get; }
        public UserStatusType Status { get; }

        public string EntityId {
            get;
            set;
        }

        public FriendStatusUpdateUIMessage(FriendStatusUpdatedMessage friendStatusUpdatedMessage)
        {
            this.CallerFirebaseUID = friendStatusUpdatedMessage.FriendFirebaseUid;
            this.Status = friendStatusUpdatedMessage.Status;
            this.EntityId = friendStatusUpdatedMessage.EntityId;
        }
    }
}
