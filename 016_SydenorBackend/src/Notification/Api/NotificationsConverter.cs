/*
 * Extension methods that map notification enums between the API contract types and the backend
 * model. Impression maps in both directions; status and type map only from the contract. Each
 * switch lists its values explicitly and throws ArgumentOutOfRangeException for anything else. A
 * value added to either enum therefore fails at runtime until a matching case is added here.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Notification.Model;

namespace Sydenor.Backend.Notification.Api
{
    /// <summary>
    /// Converter from API Response Model to internal Backend data model
    /// </summary>
    public static class NotificationsConverter
    {
        /// <summary>
        /// Only Unseen and Seen are mapped. Any other contract value throws and carries the
        /// offending value.
        /// </summary>
        public static NotificationStatus ToNotificationStatus(this NotificationStatusContractData status)
            => status switch
            {
                NotificationStatusContractData.Unseen => NotificationStatus.Unseen,
                NotificationStatusContractData.Seen => NotificationStatus.Seen,
                _ => throw new ArgumentOutOfRangeException(nameof(status), status,
                    $"Unknown notification status")
            };
        
        /// <summary>
        /// Maps None, Positive and Negative one to one. Any other value throws.
        /// </summary>
        public static NotificationImpression ToNotificationImpression(this NotificationImpressionContractData impression)
            => impression switch
            {
                NotificationImpressionContractData.None => NotificationImpression.None,
                NotificationImpressionContractData.Positive => NotificationImpression.Positive,
                NotificationImpressionContractData.Negative => NotificationImpression.Negative,
                _ => throw new ArgumentOutOfRangeException(nameof(impression), impression,
                    "Unknown notification impression")
            };
        
        /// <summary>
        /// Reverse of ToNotificationImpression, used when sending an impression back to the
        /// contract. It must list the same three values to stay symmetric.
        /// </summary>
        public static NotificationImpressionContractData ToNotificationImpressionBffData(this NotificationImpression impression)
            => impression switch
            {
                NotificationImpression.None => NotificationImpressionContractData.None,
                NotificationImpression.Positive => NotificationImpressionContractData.Positive,
                NotificationImpression.Negative => NotificationImpressionContractData.Negative,
                _ => throw new ArgumentOutOfRangeException(nameof(impression), impression,
                    "Unknown notification impression")
            };
        
        /// <summary>
        /// Maps Common, EntityCompleted and UserStatsOverview. Any other contract type throws
        /// instead of falling back to Common.
        /// </summary>
        public static NotificationType ToNotificationType(this NotificationTypeContractData type)
            => type switch
            {
                NotificationTypeContractData.Common => NotificationType.Common,
                NotificationTypeContractData.EntityCompleted => NotificationType.EntityCompleted,
                NotificationTypeContractData.UserStatsOverview => NotificationType.UserStatsOverview,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type,
                    "Unknown notification type")
            };
    }
}
