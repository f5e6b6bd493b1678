/*
 * Notification-center section of a notification. It copies message and image URLs and wraps the
 * optional teaser and the action list in their model types. It also carries whatever custom
 * payload the deserializer left on the contract. The Has properties let callers branch on which
 * optional parts are present.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Utils;

namespace Sydenor.Backend.Notification.Model
{
    public class NotificationCenterContent
    {
        public string Message { get; }
        public string ImageUrl { get; }
        public string SubImageUrl { get; }
        public NotificationTeaser Teaser { get; }
        public List<NotificationAction> Actions { get; }
        public object CustomPayload { get; }
        
        
        public NotificationCenterContent(NotificationCenterContentContractData container)
        {
            Message = container.Message;
            ImageUrl = container.ImageUrl;
            SubImageUrl = container.SubImageUrl;
            Teaser = container.Teaser != null ? new NotificationTeaser(container.Teaser) : null;
            // A null or empty contract list becomes a new empty list, so Actions is never null and
            // HasActions simply reflects whether any actions exist.
            Actions = container.Actions.IsNullOrEmpty()
                ? new List<NotificationAction>()
                : container.Actions.ConvertAll(action => new NotificationAction(action));
            // Holds a NotificationUserStatsTeaserPayload for user-stats notifications that carry a
            // payload; otherwise it holds the object produced by default deserialization, or null.
            CustomPayload = container.CustomPayload;
        }
        
        public bool HasTeaser => Teaser != null;
        public bool HasActions => !Actions.IsNullOrEmpty();
        public bool HasImage => !string.IsNullOrEmpty(ImageUrl);
        public bool HasSubImage => !string.IsNullOrEmpty(SubImageUrl);
    }
}
