/*
 * Carries a club message board notification: the club id, taken from the entity update's ItemId,
 * together with the notification type.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
    public class ClubMessageboardNotificationMessageData : IServerEventMessage
    {
        public string ClubId { get; }
        public GroupNotificationType NotificationType { get; }

        public ClubMessageboardNotificationMessageData(EntityUpdateMessageData data, GroupNotificationType notificationType)
        {
            ClubId = data.ItemId;
            NotificationType = notificationType;
        }
    }
}
