/*
 * Builds the published friend-status message from its payload: the two ids are copied unchanged,
 * and the status string becomes UserStatusType through EnumUtils, with Online and two true flags
 * passed to the conversion.
 */
using Sydenor.Backend.UserStatus.Model;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated
{
    public class FriendStatusUpdatedMessage
    {
        public string FriendFirebaseUid { get; set; }

        public UserStatusType Status { get; set; }

        public string EntityId { get; set; }

        public FriendStatusUpdatedMessage(FriendStatusUpdatedMessageData data)
        {
            FriendFirebaseUid = data.FriendFirebaseUid;
            EntityId = data.EntityId;
            Status = EnumUtils<UserStatusType>.Convert(data.Status, UserStatusType.Online, true, true);
        }
    }
}
