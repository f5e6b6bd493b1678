/*
 * Wraps the notification endpoints of the BFF host: fetching the newest notifications for a
 * session, paging back through older ones, and posting seen and impression events. Every method
 * builds an operation on the injected IClient against options.BffUrlHost plus a relative path
 * constant. It then adds query values or a dictionary body and runs the operation on that same
 * client. Beyond those two references the class holds no state, so the methods can be called in
 * any order. The constructor is internal, so instances can only be created inside this assembly.
 */
using SoldeTia.Bff.Model.Response;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffNotificationsClient : IBffNotificationsClient
    {
        /// <summary>
        /// Paths are relative to BffUrlHost; history, seen and impression are sub-paths under the
        /// same notifications prefix as the latest list.
        /// </summary>
        private const string LatestNotificationsList = "notifications";
        private const string NotificationsHistoryList = "notifications/history";
        private const string NotificationsSeen = "notifications/seen";
        private const string NotificationImpression = "notifications/impression";

        /// <summary>
        /// These names are used verbatim as query keys, shared by the two read methods below.
        /// </summary>
        private const string LimitQueryParamName = "limit";
        private const string OffsetQueryParamName = "offset";
        private const string SessionIdQueryParamName = "sessionId";
        private const string CreatedBeforeQueryParamName = "createdBefore";
        private const string SessionStartQueryParamName = "sessionStart";

        private readonly IClient client;
        private readonly BffClientOptions options;

        /// <summary>
        /// Both references are stored as given and never replaced, so every call reuses the same
        /// client and host.
        /// </summary>
        internal BffNotificationsClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        /// <summary>
        /// sessionId is always put on the query, while sessionStart is optional; the list
        /// deserialized by ExecuteAsync is returned unchanged.
        /// </summary>
        public async Task<List<NotificationContractData>> GetLatestNotificationsAsync(string sessionId, DateTime? sessionStart = null, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, LatestNotificationsList, ct)
                .WithQuery(SessionIdQueryParamName, sessionId);

            if (sessionStart.HasValue)
            {
                // Only added when supplied, so the backend receives no sessionStart at all rather
                // than an empty value. The format string puts a literal Z after the time; WithQuery
                // converts a local-kind time to UTC first.
                operation.WithQuery(SessionStartQueryParamName, sessionStart.Value, "yyyy-MM-ddTHH:mm:ssZ");
            }

            return await client.ExecuteAsync<List<NotificationContractData>>(operation);
        }

        /// <summary>
        /// Pages back through older notifications: createdBefore fixes the cutoff, and offset and
        /// limit page within it. The same UTC conversion applies to createdBefore.
        /// </summary>
        public async Task<List<NotificationContractData>> GetNotificationsHistoryAsync(string sessionId, DateTime createdBefore, int offset, int limit, CancellationToken ct = default(CancellationToken))
        {
            // Query values go in the order sessionId, createdBefore, offset and limit. For
            // example, offset 20 with limit 10 is sent as offset=20 and limit=10, all under the
            // same createdBefore cutoff.
            var operation = client.CreateGetOperation(options.BffUrlHost, NotificationsHistoryList, ct)
                .WithQuery(SessionIdQueryParamName, sessionId)
                .WithQuery(CreatedBeforeQueryParamName, createdBefore, "yyyy-MM-ddTHH:mm:ssZ")
                .WithQuery(OffsetQueryParamName, offset)
                .WithQuery(LimitQueryParamName, limit);

            return await client.ExecuteAsync<List<NotificationContractData>>(operation);
        }

        public async Task SetNotificationsAsSeenAsync(string[] notificationIds, CancellationToken ct = default(CancellationToken))
        {
            // A null array and an empty array are both rejected before any operation is built, so
            // a seen-call with no ids never reaches the backend.
            if (notificationIds == null || notificationIds.Length == 0)
            {
                throw new ArgumentNullException(nameof(notificationIds));
            }

            // The body is a one-entry dictionary mapping the key notificationIds to the whole
            // array, e.g. two ids travel together in one request.
            var operation = client.CreatePostOperation(options.BffUrlHost, NotificationsSeen, ct)
                .WithBody(new Dictionary<string, string[]> { { "notificationIds", notificationIds } });

            await client.ExecuteAsync(operation);
        }

        public async Task SetNotificationImpressionAsync(string notificationId, NotificationImpressionContractData impression, CancellationToken ct = default(CancellationToken))
        {
            // A null or empty id is rejected before any request is built; impression gets no such
            // check here.
            if (string.IsNullOrEmpty(notificationId))
            {
                throw new ArgumentNullException(nameof(notificationId));
            }

            // impression is sent as its ToString text in lower case, e.g. text Clicked becomes
            // clicked; both entries are strings in the same dictionary.
            var operation = client.CreatePostOperation(options.BffUrlHost, NotificationImpression, ct)
                .WithBody(new Dictionary<string, string>
                {
                    { "notificationId", notificationId },
                    { "impression", impression.ToString().ToLower() }
                });

            await client.ExecuteAsync(operation);
        }
    }
}
