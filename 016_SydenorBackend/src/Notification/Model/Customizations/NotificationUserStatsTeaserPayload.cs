/*
 * Typed notification-center payload for user-stats-overview notifications; each value, distance
 * and duration included, is kept as the raw string received.
 */
namespace Sydenor.Backend.Notification.Model.Customizations
{
    [System.Serializable]
    public class NotificationUserStatsTeaserPayload
    {
        public string Distance { set; get; }
        public string Elevation { set; get; }
        public string Duration { set; get; }
        public string CompanionAppPromoText { set; get; }
        public string CompanionAppPromoUrl { set; get; }
        public string CompanionAppButtonText { set; get; }
    }
}
