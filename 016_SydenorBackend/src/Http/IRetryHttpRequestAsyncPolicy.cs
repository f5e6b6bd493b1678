/*
 * Sends a request under a retry policy. The request can be a client with a message, a delegate
 * that receives the token, or an IHttpRequestRetryWrapper. IsNeed is a plain flag.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http
{
    public interface IRetryHttpRequestAsyncPolicy
    {
        Task<HttpResponseMessage> SendRequest(HttpClient client, HttpRequestMessage request, CancellationToken token);
        Task<HttpResponseMessage> SendRequest(Func<CancellationToken, Task<HttpResponseMessage>> operation, CancellationToken token);
        Task<HttpResponseMessage> SendRequest(IHttpRequestRetryWrapper requestWrapper, CancellationToken token);

        bool IsNeed { get; }
    }
}
