/*
 * Marks whether a notification has been seen, with Unseen as 0.
 */
namespace Sydenor.Backend.Notification.Model;

public enum NotificationStatus
{
    Unseen,
    Seen
}
