/*
 * Routes HTTP operations to named queues, each with its own HttpClient and concurrency limit, kept
 * in two maps: ordinary queues and auth queues. Auth operations are given a token container, a
 * cancellation token, a language and a time-zone header. They are then placed on the auth queue
 * for their id, or on the ordinary queue when that id has no auth queue. Plain API operations get
 * an operation cancellation token and go to the ordinary queue, while request operations are
 * passed through unchanged. The constructor creates every queue.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NLog;
using Sydenor.Http.Auth;
using Sydenor.Http.Operation;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Http.Core
{
    [UsedImplicitly]
    public class HttpRequestManager : IHttpRequestManager
    {
        #region Private fields

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly Dictionary<QueueId, HttpRequestQueue> queues;
        private readonly Dictionary<QueueId, HttpRequestQueue> authQueues;
        private readonly IRequestOAuthTokenProvider requestOAuthTokenProvider;
        private readonly IHttpCancellationTokenProvider cancellationTokenProvider;
        private readonly IHttpConfig config;
        #endregion
        
        #region Constructor

        public HttpRequestManager(
            IHttpClientFactory factory,
            IRequestOAuthTokenProvider requestOAuthTokenProvider,
            IHttpCancellationTokenProvider cancellationTokenProvider,
            IHttpConfig config
        )
        {
            queues = new Dictionary<QueueId, HttpRequestQueue>();
            authQueues = new Dictionary<QueueId, HttpRequestQueue>();
            this.requestOAuthTokenProvider = requestOAuthTokenProvider;
            this.cancellationTokenProvider = cancellationTokenProvider;
            this.config = config;
            // Each queue gets its own client from the factory, so limits are enforced per queue;
            // Main, Cdn and High use int.MaxValue, which in effect removes the limit, while
            // NetworkChecking runs one request at a time.
            AddQueue(QueueId.Main, int.MaxValue, factory.CreateWithUA());
            AddQueue(QueueId.Videos, 2, factory.CreateWithUA()); 
            AddQueue(QueueId.Models, 10, factory.CreateWithUA()); 
            AddQueue(QueueId.Panoramas, 10, factory.CreateWithUA()); 
            AddQueue(QueueId.ServiceRequests, 5, factory.CreateWithUA());
            AddQueue(QueueId.NetworkChecking, 1, factory.CreateWithUA());
            AddQueue(QueueId.Activities, 5, factory.CreateWithUA());
            AddQueue(QueueId.Cdn, int.MaxValue, factory.CreateWithUA());
            AddQueue(QueueId.High, int.MaxValue, factory.CreateWithUA());
            // Only Main, ServiceRequests and Activities have auth counterparts; auth operations
            // for any other id fall back to the ordinary queue.
            AddAuthQueue(QueueId.Main, int.MaxValue, factory.CreateWithUA());
            AddAuthQueue(QueueId.ServiceRequests, 5, factory.CreateWithUA());
            AddAuthQueue(QueueId.Activities, 5, factory.CreateWithUA());
        }

        #endregion

        #region Public Methods

        public async Task<HttpResponseMessage> AddOperation(IAuthApiGatewayOperation operation, QueueId queueId)
        {
            // One user-operation token feeds both the token container lookup and the operation's
            // cancellation. The time-zone offset set below is truncated to whole hours, so +5:30
            // gives 5 and -3:30 gives -3.
            var token = cancellationTokenProvider.GetUserOperationToken();

            operation.SetAuthHttpOperation(requestOAuthTokenProvider.GetTokenContainer(token));
            operation.SetCancellationToken(token);
            // We use lang header in all Sydenor API request. To enforce this we set lang header here
            operation.SetLangHeader(config.Lang);
            // We use timezone offset header in all Sydenor API request (timezone from where ClientSDK is used)
            operation.SetTimeZoneOffset((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours);
            var authQueue = GetAuthQueue(queueId);
            // A missing auth queue is only logged: authQueue stays null, and AddOperationInternal
            // uses the ordinary queue with the same id, which throws ArgumentException if that is
            // missing too.
            if (authQueue == null)
            {
                Log.Warn("Operation {Id} is auth type and it should be added to auth queue", operation.GetRequestId());
            }

            return await AddOperationInternal(operation, queueId, authQueue);
        }

        public virtual Task<HttpResponseMessage> AddOperation(IHttpApiOperation operation, QueueId queueId)
        {
            return AddOperationInternal(operation, queueId, null);
        }

        private Task<HttpResponseMessage> AddOperationInternal(IHttpApiOperation operation, QueueId queueId, HttpRequestQueue queue)
        {
            // For auth operations, SetCancellationToken is called a second time here with the
            // general operation token, after AddOperation has already set the user-operation
            // token.
            operation.SetCancellationToken(cancellationTokenProvider.GetOperationToken());
            return (queue ?? GetQueue(queueId)).AddOperation(operation);
        }

        /// <summary>
        ///     Package operation queuing
        /// </summary>
        /// <param name="operation">Http operation</param>
        /// <param name="queueId">Id of the queue.</param>
        /// <returns>Response message</returns>
        public Task<HttpResponseMessage> AddOperation(IHttpRequestOperation operation, QueueId queueId)
        {
            // Request operations skip token and header setup and never use the auth queues; an
            // unknown id throws ArgumentException from GetQueue.
            return GetQueue(queueId).AddOperation(operation);
        }

        #endregion

        #region Private methods

        private void AddQueue(QueueId queueId, int concurrentRequestLimit, HttpClient client)
        {
            // Ids must be unique within each map; the same id may appear once in queues and once
            // in authQueues.
            if (queues.ContainsKey(queueId))
                throw new ArgumentException($"Download queue {queueId} has already been added.", nameof(queueId));

            queues.Add(queueId, new HttpRequestQueue(queueId, concurrentRequestLimit, client, config));
        }

        private void AddAuthQueue(QueueId queueId, int concurrentRequestLimit, HttpClient client)
        {
            if (authQueues.ContainsKey(queueId))
                throw new ArgumentException($"Download queue {queueId} has already been added.", nameof(queueId));

            authQueues.Add(queueId, new HttpRequestQueue(queueId, concurrentRequestLimit, client, config));
        }

        private HttpRequestQueue GetQueue(QueueId queueId)
        {
            if (!queues.ContainsKey(queueId))
                throw new ArgumentException($"Queue {queueId} not found.", nameof(queueId));

            return queues[queueId];
        }
        
        private HttpRequestQueue GetAuthQueue(QueueId queueId)
        {
            // Returns null for an id without an auth queue instead of throwing, and AddOperation
            // relies on this for its fallback.
            return authQueues.GetValueOrDefault(queueId);
        }

        #endregion
    }
}
