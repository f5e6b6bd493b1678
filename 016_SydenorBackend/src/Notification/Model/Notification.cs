/*
 * Client-side notification model built from contract data. It converts status, impression and type
 * to local enums and wraps the content sections. Status and impression are the only mutable state;
 * NotificationManager changes them through SetAsSeen and SetImpression to keep its cache in line
 * with server-side changes.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Notification.Api;
using Sydenor.Backend.Notification.Model.Customizations;

namespace Sydenor.Backend.Notification.Model
{
    public class Notification
    {
        public string Id { get; }
        public string EntityId { get; }
        public NotificationStatus Status { get; private set; }
        public NotificationImpression UserImpression { get; private set; }
        public NotificationType Type { get; }
        public NotificationContent Content { get; }

        
        public Notification(NotificationContractData contractData)
        {
            Id = contractData.Id;
            EntityId = contractData.EntityId;
            Status = contractData.Status.ToNotificationStatus();
            UserImpression = contractData.UserImpression.ToNotificationImpression();
            Type = contractData.Type.ToNotificationType();
            Content = new NotificationContent(contractData.Content);
        }

        /// <summary>
        /// A pop-up fires only when pop-up content exists and the status is exactly Unseen; any
        /// other non-Seen status does not trigger one.
        /// </summary>
        public bool ShouldPopUpBeTriggered => (Content.PopUp != null) && (Status == NotificationStatus.Unseen);
        public bool HasContentToNotificationCenter => Content.NotificationCenter != null;
        
        /// <summary>
        /// The type check on the payload succeeds only when the deserializer built a typed payload,
        /// which requires a customPayload node in the notification-center section.
        /// </summary>
        public bool HasUserStatsPayload =>
            Type == NotificationType.UserStatsOverview
            && Content.NotificationCenter.CustomPayload is NotificationUserStatsTeaserPayload;
        
        /// <summary>
        /// True only when the deserializer produced a typed pop-up payload for an EntityCompleted
        /// notification.
        /// </summary>
        public bool HasEntityCompletedPopUpPayload =>
            Type == NotificationType.EntityCompleted
            && Content.PopUp.CustomPayload is NotificationEntityCompletedPopUpPayload;
        
        public void SetAsSeen() => Status = NotificationStatus.Seen;
        public void SetImpression(NotificationImpression impression) => UserImpression = impression;
    }
}
