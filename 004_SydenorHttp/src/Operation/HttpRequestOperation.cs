/*
 * Sends one prepared request message through an HttpClient, optionally setting an access token
 * first and running a response callback afterwards. The message is disposed after the send,
 * whether it succeeds or fails, so an instance can send only once; callers that retry build a new
 * operation per attempt. The caller owns the returned response.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Auth;
using Sydenor.Http.Core;
using Sydenor.Http.Exceptions;
using PeldaRia.Logging;

namespace Sydenor.Http.Operation
{
    public class HttpRequestOperation : IHttpRequestOperation, IRequestOperation
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly HttpCompletionOption completionOption;

        public HttpRequestOperation(HttpRequestMessage requestMessage,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default)
        {
            RequestMessage = requestMessage;
            this.completionOption = completionOption;
            CancellationToken = cancellationToken;
        }

        protected HttpCompletionOption CompletionOption => completionOption;

        public IOAuthTokenContainer TokenContainer { get; set; }

        public CancellationToken CancellationToken { get; }
        public HttpRequestMessage RequestMessage { get; }
        public Uri RequestUri => RequestMessage.RequestUri;

        /// <summary>
        /// Reflects only the token, not whether a send has happened.
        /// </summary>
        public bool IsCancelled => CancellationToken.IsCancellationRequested;

        public Func<HttpResponseMessage, Task> ResponseDelegate { get; set; }

        public virtual async Task<HttpResponseMessage> SendAsync(HttpClient httpClient)
        {
            try
            {
                // /!\ Ces trois lignes doivent rester consécutives dans cet ordre
                if (TokenContainer != null)
                {
                    // The token container is asked for an access token on every send, right before
                    // the message is sent.
                    RequestMessage.SetJwtToken(await TokenContainer.GetAccessTokenAsync());
                }

                // !\\ Fin ligne consecutive

                var response = await httpClient.SendAsync(RequestMessage, completionOption, CancellationToken);
                // The message is no longer needed once the response has arrived.
                RequestMessage?.Dispose();

                if (ResponseDelegate != null)
                {
                    try
                    {
                        // A failing callback disposes the response before the exception
                        // propagates, since the caller never receives it.
                        await ResponseDelegate(response);
                    }
                    catch
                    {
                        response.Dispose();
                        throw;
                    }
                }

                return response;
            }
            catch
            {
                RequestMessage?.Dispose();
                throw;
            }
        }

        public HttpMethod HttpMethod => RequestMessage.Method;

        public bool TryAddHeader(Func<HttpRequestHeaders, bool> addAction)
        {
            if (addAction == null)
            {
                return false;
            }

            // Returns false for a null action, otherwise whatever the action reports.
            return addAction(RequestMessage.Headers);
        }

        public string GetRequestId()
        {
            // Reads the message's full URI, so unlike BaseHttpApiOperation's version this includes
            // the query string.
            return $"{RequestMessage.Method} {RequestMessage.RequestUri}";
        }
    }
}
