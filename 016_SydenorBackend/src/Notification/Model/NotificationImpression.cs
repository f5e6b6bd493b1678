/*
 * Rates a notification; None (0) means that no impression has been given.
 */
namespace Sydenor.Backend.Notification.Model;

public enum NotificationImpression
{
    None = 0,
    Positive = 1,
    Negative = 2
}
