/*
 * Builds HttpClient instances whose handler pipeline puts an optional caller handler in front of a
 * TimeoutHandler that wraps a platform HttpClientHandler. Every client created is kept, so Dispose
 * can cancel and release them all together. CreateWithUA goes through Create and only adds a
 * User-Agent header taken from the provider.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Core
{
    public class HttpClientFactory : IHttpClientFactory
    {
        #region Private fields

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Every client returned by Create is appended here, and the list is only emptied by
        /// Dispose.
        /// </summary>
        private readonly List<HttpClient> clients;
        private readonly IUserAgentProvider userAgentProvider;

        #endregion
        
        #region Constructors

        public HttpClientFactory(IUserAgentProvider userAgentProvider)
        {
            this.userAgentProvider = userAgentProvider ?? throw new ArgumentNullException(nameof(userAgentProvider));
            clients = new List<HttpClient>();
        }

        #endregion
        
        #region Public methods
        public HttpClient Create(DelegatingHandler extraHandler = null)
        {
            // Uses the process default credentials and the default system proxy; cookies are off,
            // so no cookie state builds up on a client.
            DelegatingHandler handler =
                new TimeoutHandler(
                    new HttpClientHandler()
                    {
                        UseDefaultCredentials = true,
                        Proxy = WebRequest.DefaultWebProxy,
                        UseCookies = false
                    }
                );

            if (extraHandler != null)
            {
                // The caller's handler becomes the outermost stage, so it sees each request before
                // the timeout handling does.
                extraHandler.InnerHandler = handler;
                handler = extraHandler;
            }


            // Cancellation com internamente pelo TimeOutHandler
            var client = new HttpClient(handler)
            {
                Timeout = Timeout.InfiniteTimeSpan
            };
            clients.Add(client);
            return client;
        }

        public HttpClient CreateWithUA(DelegatingHandler extraHandler = null)
        {
            var client = Create(extraHandler);
            // TryParseAdd does not throw: a User-Agent value that fails to parse is simply not
            // added.
            client.DefaultRequestHeaders.UserAgent.TryParseAdd(userAgentProvider.UserAgent);

            return client;
        }

        public void Dispose()
        {
            // A failure on one client is logged and the loop moves on to the rest; the list is
            // cleared afterwards even if some disposals failed.
            foreach (var client in clients)
                try
                {
                    client.CancelPendingRequests();
                    client.Dispose();
                }
                catch (Exception e)
                {
                    Log.Warn(e, "HttpClient can not be disposed, cause: {Message}", e.Message);
                }

            clients.Clear();
        }

        #endregion
    }
}
