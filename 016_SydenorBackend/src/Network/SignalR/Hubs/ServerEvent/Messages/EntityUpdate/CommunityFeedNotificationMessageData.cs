/*
 * Carries a community feed notification: the community id, taken from the entity update's ItemId,
 * together with the notification type.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
    public class CommunityFeedNotificationMessageData : IServerEventMessage
    {
        public string CommunityId { get; }
        public GroupNotificationType NotificationType { get; }

        public CommunityFeedNotificationMessageData(EntityUpdateMessageData data, GroupNotificationType notificationType)
        {
            CommunityId = data.ItemId;
            NotificationType = notificationType;
        }
    }
}
