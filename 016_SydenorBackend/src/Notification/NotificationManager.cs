/*
 * Keeps a cache of the latest notifications in line with the BFF notifications service and
 * announces changes through the event aggregator. Session renewal, language changes and
 * notification-created events start a fetch of the latest notifications, and notification-created
 * events are debounced by one second. Each fetch replaces the cache, then publishes the unseen
 * count and any pop-ups to show. History pages from GetNotificationCenterAsync and explicit seen
 * calls mark cached entries as seen. Every fetch goes through GetNotificationsAsync, which first
 * obtains a session or forces a renewal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Notification.Api;
using Sydenor.Backend.Notification.Messages;
using Sydenor.Backend.Notification.Model;
using Sydenor.Backend.Sys.AppSession;
using Sydenor.Backend.Sys.AppSession.Messages;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Notification
{
    public class NotificationManager : EventAggregatorSubscriber, INotificationManager,
        IHandle<AppSessionRenewedMessage>,
        IHandle<NotificationCreatedMessage>,
        IHandle<SelectedLanguageChangedMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffNotificationsClient notificationsClient;
        private readonly IAppSessionManager appSessionManager;

        /// <summary>
        /// Null until the first fetch of the latest notifications; it is replaced wholesale on each
        /// fetch and is the only source for UnseenNotificationsCount.
        /// </summary>
        private List<Model.Notification> lastFreshNotifications;
        /// <summary>
        /// Source for the pending debounced fetch; each notification-created event cancels and
        /// replaces it.
        /// </summary>
        private CancellationTokenSource delayCancellationToken;

        private readonly TimeSpan notificationUpdateDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Counts every status other than Seen, and returns 0 before the first fetch; for cached
        /// statuses Unseen, Seen and Unseen it returns 2.
        /// </summary>
        public int UnseenNotificationsCount => lastFreshNotifications?.Count(n => n.Status != NotificationStatus.Seen) ?? 0;

        
        public NotificationManager(IBffNotificationsClient notificationsClient, IAppSessionManager appSessionManager)
            : base(null, true)
        {
            this.notificationsClient = notificationsClient ?? throw new ArgumentNullException(nameof(notificationsClient));
            this.appSessionManager = appSessionManager ?? throw new ArgumentNullException(nameof(appSessionManager));
        }
        
        /// <summary>
        /// The server call runs first, so if it throws, the cache is left as it was and no count
        /// message goes out. Ids that are not in the cache are ignored.
        /// </summary>
        public async Task SetNotificationsAsSeenAsync(string[] notificationIds, CancellationToken ct = default)
        {
            await notificationsClient.SetNotificationsAsSeenAsync(notificationIds, ct).ConfigureAwait(false);

            // With nothing cached, no count message is published.
            if (lastFreshNotifications.IsNullOrEmpty()) return;

            lastFreshNotifications
                .Where(n => notificationIds.Contains(n.Id))
                .ForEach(n => n.SetAsSeen());
            
            messenger?.PublishOnBackgroundThread(new UnseenNotificationsCountUpdatedMessage(UnseenNotificationsCount));
        }

        public async Task SetNotificationImpressionAsync(string notificationId, NotificationImpression impression,
            CancellationToken ct = default)
        {
            await notificationsClient.SetNotificationImpressionAsync(
                    notificationId, impression.ToNotificationImpressionBffData(), ct)
                .ConfigureAwait(false);
        }


        public async Task<List<Model.Notification>> GetNotificationCenterAsync(DateTime createdBefore, RequestPagination pagination, CancellationToken ct = default)
        {
            // The cancellation token reaches only the client call; the session lookup inside
            // GetNotificationsAsync ignores it.
            var notifications = await GetNotificationsAsync(session => notificationsClient.GetNotificationsHistoryAsync(session, createdBefore, pagination.Offset, pagination.Limit, ct));
            SynchronizeLastFreshNotifications(notifications);
            
            return notifications;
        }
        
        private async Task<List<Model.Notification>> TryGetNewNotificationsAsync(
            bool onAppSessionRenew = false, CancellationToken ct = default)
        {
            var notifications = await GetNotificationsAsync(s =>
                    notificationsClient.GetLatestNotificationsAsync(s, onAppSessionRenew ? DateTimeUtils.Now : null, ct));
            // When no session can be obtained, GetNotificationsAsync returns an empty list, so the
            // cache is emptied and the published count drops to 0.
            lastFreshNotifications = notifications;
            
            messenger?.PublishOnBackgroundThread(new UnseenNotificationsCountUpdatedMessage(UnseenNotificationsCount));

            TryPublishNewPopUpsMessage(notifications);
            return notifications;
        }

        /// <summary>
        /// Publishes only the notifications that have pop-up content and are exactly Unseen, and
        /// sends nothing when none qualify.
        /// </summary>
        private void TryPublishNewPopUpsMessage(List<Model.Notification> notifications)
        {
            var notificationPopUps = notifications
                .Where(n => n.ShouldPopUpBeTriggered)
                .ToList();

            if (!notificationPopUps.IsNullOrEmpty())
                messenger?.PublishOnBackgroundThread(new NewNotificationPopUpsMessage(notificationPopUps));
        }

        /// <summary>
        /// Uses the current session, or forces a renewal once when the session is empty. If it
        /// still has no session it logs and returns an empty list instead of calling the service.
        /// Exceptions from fetchFunc propagate to the caller.
        /// </summary>
        private async Task<List<Model.Notification>> GetNotificationsAsync(Func<string, Task<List<NotificationContractData>>> fetchFunc)
        {
            var session = appSessionManager.CurrentSession;

            if (string.IsNullOrEmpty(session))
            {
                Log.Warn("Session not set! Trying to force renew session.");
                session = appSessionManager.ForceRenewSession();
                
                if (string.IsNullOrEmpty(session))
                {
                    Log.Error("Failed to force renew session! Cannot fetch notifications.");
                    return new List<Model.Notification>();
                }
            }

            var receivedNotifications = await fetchFunc.Invoke(session).ConfigureAwait(false);
            
            return receivedNotifications.ConvertAll(n => new Model.Notification(n));
        }
        
        /// <summary>
        /// The field is nulled after disposal so later checks treat the handler as having no
        /// pending delay.
        /// </summary>
        private void DisposeCancellationToken()
        {
            delayCancellationToken?.Dispose();
            delayCancellationToken = null;
        }

        /// <summary>
        /// Each cached notification that is not yet Seen is marked Seen if the history page shows
        /// it as Seen or does not contain it at all. With cache A and B both Unseen, and a page
        /// holding only A as Seen, both become Seen.
        /// </summary>
        private void SynchronizeLastFreshNotifications(IReadOnlyCollection<Model.Notification> historyNotifications)
        {
            if (lastFreshNotifications.IsNullOrEmpty()) return;
            
            foreach (var freshNotification in lastFreshNotifications)
            {
                if (freshNotification.Status == NotificationStatus.Seen)
                    continue;

                // Matches by Id with a linear scan of the page for each cached entry.
                var historyNotification = historyNotifications.FirstOrDefault(hn => hn.Id == freshNotification.Id);
                
                if (historyNotification == null)
                {
                    freshNotification.SetAsSeen();
                }
                else
                {
                    if (historyNotification.Status == NotificationStatus.Seen)
                        freshNotification.SetAsSeen();
                }
            }
            messenger?.PublishOnBackgroundThread(new UnseenNotificationsCountUpdatedMessage(UnseenNotificationsCount));
        }

        /// <summary>
        /// Fetches as fire-and-forget through AsyncCall, passing the current time to the client
        /// because this fetch follows a session renewal.
        /// </summary>
        void IHandle<AppSessionRenewedMessage>.Handle(AppSessionRenewedMessage message)
        {
            if (message == null) return;
            
            TryGetNewNotificationsAsync(onAppSessionRenew: true).AsyncCall();
        }

        /// <summary>
        /// Debounces notification-created events. Three events within one second cancel the two
        /// earlier delays, so only the last event fetches, one second after it arrives. The outer
        /// try keeps exceptions from escaping this async void handler.
        /// </summary>
        async void IHandle<NotificationCreatedMessage>.Handle(NotificationCreatedMessage message)
        {
            try
            {
                if (message == null)
                    return;

                if (delayCancellationToken != null)
                {
                    delayCancellationToken.Cancel();
                    DisposeCancellationToken();
                }
            
                delayCancellationToken = new CancellationTokenSource();
                // Keeps the source this invocation created, so the finally block can tell whether
                // a newer event has since replaced the field.
                var delayCancellationTokenRef = delayCancellationToken;
            
                try
                {
                    await Task.Delay(notificationUpdateDelay, delayCancellationToken.Token);
                    // The fetch receives the same token, so a newer event also cancels a fetch
                    // already in progress.
                    await TryGetNewNotificationsAsync(ct: delayCancellationToken.Token);
                }
                catch (Exception e)
                {
                    // Cancellation by a newer event is expected and is not logged; the finally
                    // block still runs.
                    if (e is OperationCanceledException)
                    {
                        return;
                    }

                    // BFF errors that carry an error body log their code and message; other BFF
                    // API failures log the status code with the base exception; anything else is
                    // logged as an error.
                    if (e is BffApiErrorException bffExc && bffExc.Error != null)
                    {
                        Log.Warn("Error while trying to get new notifications [Code: {Code}, Message: {Message}]",
                            bffExc.Error.Code, bffExc.Error.Message);
                    }
                    else if (e is BffApiException apiException)
                    {
                        var innerException = apiException.GetBaseException();
                        Log.Warn(innerException, "Error while trying to get new notifications [Code: {Code}]",
                            apiException.StatusCode);
                    }
                    else
                    {
                        Log.Error(e, "Error while trying to get new notifications [Message: {Message}]", e.Message);
                    }
                }
                finally
                {
                    // NOTE: checking if the cancellation token has remained/changed.
                    // Using reference here because the token source field may change before the whole block is done.
                    if (ReferenceEquals(delayCancellationTokenRef, delayCancellationToken))
                    {
                        // When the field has changed, the newer invocation has already cancelled
                        // and disposed this source, so releasing it again here would dispose the
                        // newer one instead.
                        DisposeCancellationToken();
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner block, such as cancelling or disposing the
                // previous source, which would otherwise escape the async void handler.
                Log.Warn(e, "Unhandled error during fresh notifications fetching [Message: {Message}]", e.Message);
            }
        }

        /// <summary>
        /// Refetches the latest notifications as fire-and-forget, without the session-renewal
        /// timestamp.
        /// </summary>
        void IHandle<SelectedLanguageChangedMessage>.Handle(SelectedLanguageChangedMessage message)
        {
            if (message == null) return;
            TryGetNewNotificationsAsync().AsyncCall();
        }
    }
}
