/*
 * Message carrying the notifications whose pop-ups are to be shown; NotificationManager publishes
 * it only when at least one notification qualifies.
 */
using System.Collections.Generic;
using Sydenor.Backend.Notification.Model;

namespace Sydenor.Backend.Notification.Messages
{
    public class NewNotificationPopUpsMessage
    {
        public List<Model.Notification> Notifications { get; }

        public NewNotificationPopUpsMessage(List<Model.Notification> notifications)
        {
            Notifications = notifications;
        }
    }
}
