/*
 * Teaser shown inside a notification-center entry: a title, an optional image and a list of
 * actions. As in the other content models, the action list is never null, because a missing or
 * empty contract list becomes an empty one.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Utils;

namespace Sydenor.Backend.Notification.Model
{
    public class NotificationTeaser
    {
        public string Title { get; }
        public string ImageUrl { get; }
        public List<NotificationAction> Actions { get; }

        
        public NotificationTeaser(NotificationTeaserContractData container)
        {
            Title = container.Title;
            ImageUrl = container.ImageUrl;
            Actions = container.Actions.IsNullOrEmpty()
                ? new List<NotificationAction>()
                : container.Actions.ConvertAll(action => new NotificationAction(action));
        }
        
        public bool HasImage => !string.IsNullOrEmpty(ImageUrl);
        public bool HasActions => !Actions.IsNullOrEmpty();
    }
}
