/*
 * Lists the categories of notification, with Common as 0.
 */
namespace Sydenor.Backend.Notification.Model;

public enum NotificationType
{
    Common,
    UserStatsOverview,
    EntityCompleted,
    UserInitiated
}
