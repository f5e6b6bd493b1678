/*
 * Action button model that copies its texts and impression from contract data and takes its URL
 * from AppActionUrl. A URL that starts with the app scheme prefix counts as a deeplink, and any
 * other non-empty URL counts as a web link. A null or empty URL is neither, so both properties
 * return false.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Notification.Api;

namespace Sydenor.Backend.Notification.Model
{
    public class NotificationAction
    {
        public NotificationImpression Impression { get; }
        public string Text { get; }
        public string OnPressText { get; }
        public string ActionUrl { get; }
        public bool IsDeeplink => !string.IsNullOrEmpty(ActionUrl) && ActionUrl.StartsWith(DeeplinkPrefix);
        public bool IsWebLink => !string.IsNullOrEmpty(ActionUrl) && !ActionUrl.StartsWith(DeeplinkPrefix);

        public NotificationAction(NotificationActionContractData container)
        {
            Impression = container.Impression.ToNotificationImpression();
            Text = container.Text;
            OnPressText = container.OnPressText;
            ActionUrl = container.AppActionUrl;
        }
        
        private static readonly string DeeplinkPrefix = "com.sydenor://";
    }
}
