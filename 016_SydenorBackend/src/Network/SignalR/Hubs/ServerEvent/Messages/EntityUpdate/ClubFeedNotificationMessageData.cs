/*
 * Carries a club feed notification: the club id, taken from the entity update's ItemId, together
 * with the notification type.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
    public class ClubFeedNotificationMessageData : IServerEventMessage
    {
        public string ClubId { get; }
        public GroupNotificationType NotificationType { get; }

        public ClubFeedNotificationMessageData(EntityUpdateMessageData data, GroupNotificationType notificationType)
        {
            ClubId = data.ItemId;
            NotificationType = notificationType;
        }
    }
}
