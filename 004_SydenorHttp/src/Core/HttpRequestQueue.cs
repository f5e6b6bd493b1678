/*
 * Limits how many HTTP request operations run at once on one HttpClient. Each caller wraps its
 * operation in a handle, enqueues it and awaits the handle's event. Check runs under a lock on
 * runningRequests and admits waiting handles in FIFO order while fewer than ConcurrentRequestLimit
 * are running. Each finished or failed request removes its handle and calls Check again, so the
 * next waiter starts. Cancelling an operation's token also sets the event, so a waiting caller
 * wakes, sees the cancellation and leaves through the same removal path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Operation;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Http.Core
{
    public class HttpRequestQueue
    {
        private readonly IHttpConfig config;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug lines are written only when the NLog debug level and the config's DebugHttp flag
        /// are both on.
        /// </summary>
        private bool Debug => Log.IsDebugEnabled && config.DebugHttp;

        private sealed class RequestOperationHandle : IDisposable
        {
            private readonly CancellationTokenRegistration cancellationRegistration;

            public AsyncManualResetEvent DequeueEvent { get; }
            public IRequestOperation Operation { get; }

            public RequestOperationHandle(IRequestOperation operation)
            {
                Operation = operation;
                DequeueEvent = new AsyncManualResetEvent(false);
                // Registering Set on the token lets a cancelled caller stop waiting even though
                // Check never admitted it; RemoveAndCheck releases the registration through
                // Dispose.
                cancellationRegistration = operation.CancellationToken.Register(DequeueEvent.Set);
            }

            public void Dispose()
            {
                cancellationRegistration.Dispose();
            }
        }

        private readonly ConcurrentQueue<RequestOperationHandle> queue = new();
        /// <summary>
        /// Handles admitted by Check and not yet removed; every read and write of this list happens
        /// under a lock on it.
        /// </summary>
        private readonly List<RequestOperationHandle> runningRequests = new();

        public HttpRequestQueue(QueueId queueId, int concurrentRequestLimit, HttpClient client, IHttpConfig config)
        {
            this.config = config;
            QueueId = queueId;
            ConcurrentRequestLimit = concurrentRequestLimit;
            HttpClient = client;
        }

        public QueueId QueueId { get; }

        /// <summary>
        ///     Count of request which can be performed parallaly
        /// </summary>
        public int ConcurrentRequestLimit { get; }

        /// <summary>
        ///     Http client
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        ///     Package operation queuing
        /// </summary>
        /// <param name="operation">Http operation</param>
        /// <returns>Response message</returns>
        public async Task<HttpResponseMessage> AddOperation(IHttpApiOperation operation)
        {
            // With a retry policy, each attempt calls CreateOperation afresh and queues the
            // result, so every retry builds a new request operation and waits for a free slot like
            // any other request; the policy itself receives CancellationToken.None.
            if (operation.RetryPolicy.IsNeed)
            {
                return await operation.RetryPolicy.SendRequest
                    (
                        async (token) =>
                        {
                            var op = operation.CreateOperation();
                            return await AddOperation(op);
                        },
                        CancellationToken.None
                    );
            }
            else
            {
                return await AddOperation(operation.CreateOperation());
            }
        }

        /// <summary>
        ///     Package operation queuing
        /// </summary>
        /// <param name="operation">Http operation</param>
        /// <returns>Response message</returns>
        public async Task<HttpResponseMessage> AddOperation(IHttpRequestOperation operation)
        {
            var handle = new RequestOperationHandle(operation);
            try
            {
                CheckedOperationCancelled(operation);

                if (Debug)
                {
                    Log.Debug("HTTP request debug - ENQUEUED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), QueueId);
                }

                Enqueue(handle);

                // Wakes either when Check admits the handle or when the operation's token is
                // cancelled; the check right after tells the two apart and throws for
                // cancellation.
                await handle.DequeueEvent.WaitAsync().ConfigureAwait(false);
                CheckedOperationCancelled(operation);

                if (Debug)
                {
                    Log.Debug("HTTP request debug - STARTED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), QueueId);
                }

                if (config.LogHttpRequests)
                    await HttpUtils.LogAsRawString(operation.RequestMessage).ConfigureAwait(false);

                var response = await operation
                    .SendAsync(HttpClient)
                    .ConfigureAwait(false);

                if (Debug)
                {
                    Log.Debug("HTTP request debug - OPERATION FINISHED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), QueueId);
                }

                // A cancellation noticed after the response has arrived still throws, and the
                // catch below removes the handle.
                CheckedOperationCancelled(operation);

                RemoveAndCheck(handle);

                return response;
            }
            catch (Exception)
            {
                // Also reached for handles that were never admitted; List.Remove then returns
                // false with no effect, and the following Check may still admit another waiter.
                RemoveAndCheck(handle);
                throw;
            }
        }

        private void RemoveAndCheck(RequestOperationHandle operationHandle)
        {
            lock (runningRequests)
            {
                runningRequests.Remove(operationHandle);
            }

            operationHandle.Dispose();


            if (Debug)
            {
                Log.Debug("HTTP request debug - REQUEST FINISHED QUEUE REMOVAL [Request: {RequestId}, queue: {QueueId}]", (operationHandle.Operation as IHttpRequestOperation)?.GetRequestId() ?? "unknown", QueueId);
            }


            Check();
        }

        #region Private methods

        private void Enqueue(RequestOperationHandle operation)
        {
            queue.Enqueue(operation);
            Check();
        }

        private void Check()
        {
            lock (runningRequests)
            {
                // Each call admits at most one handle because of the break below, and it does so
                // only while the count is under the limit, so running handles never exceed
                // ConcurrentRequestLimit.
                if (runningRequests.Count >= ConcurrentRequestLimit) return;


                while (queue.TryDequeue(out var item))
                {
                    // A cancelled handle is discarded without taking a running slot, and the loop
                    // moves on to the next one.
                    if (item.Operation.IsCancelled) continue;


                    runningRequests.Add(item);
                    item.DequeueEvent.Set();
                    break;
                }
            }
        }

        private void CheckedOperationCancelled(IRequestOperation operation)
        {
            if (operation.IsCancelled)
            {
                if (Debug)
                {
                    Log.Debug("HTTP request debug - OPERATION CANCELLED [Request: {RequestId}, queue: {QueueId}]", (operation as IHttpRequestOperation)?.GetRequestId() ?? "unknown", QueueId);
                }

                throw new OperationCanceledException(operation.CancellationToken);
            }
        }


        #endregion
    }
}
