/*
 * Message carrying the recomputed number of notifications whose status is anything other than
 * Seen.
 */
namespace Sydenor.Backend.Notification.Messages
{
    public class UnseenNotificationsCountUpdatedMessage
    {
        public int UnseenNotificationsCount { get; }

        public UnseenNotificationsCountUpdatedMessage(int unseenNotificationsCount)
        {
            UnseenNotificationsCount = unseenNotificationsCount;
        }
    }
}
