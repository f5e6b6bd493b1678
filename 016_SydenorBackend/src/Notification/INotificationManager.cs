/*
 * Defines notification center access. It reports the count of unseen notifications and fetches
 * notifications created before a cutoff time, one page at a time. It can also mark a batch of
 * notifications as seen by their ids, or record a single impression.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Notification.Model;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Notification
{
    public interface INotificationManager
    {
        public int UnseenNotificationsCount { get; }

        /// <summary>
        /// The createdBefore cutoff together with the pagination selects which page of
        /// notifications is returned.
        /// </summary>
        public Task<List<Model.Notification>> GetNotificationCenterAsync(DateTime createdBefore, RequestPagination pagination, CancellationToken ct = default);

        public Task SetNotificationsAsSeenAsync(string[] notificationIds, CancellationToken ct = default);
        Task SetNotificationImpressionAsync(string notificationId, NotificationImpression impression, CancellationToken ct = default);
    }
}
