/*
 * Contract for sending a request under a retry policy. The request can be given as a client plus
 * message, as a delegate taking a token, or as a wrapper. It also exposes an IsNeed flag.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Retry
{
    public interface IRetryHttpRequestAsyncPolicy
    {
        Task<HttpResponseMessage> SendRequest(HttpClient client, HttpRequestMessage request, CancellationToken token);

        Task<HttpResponseMessage> SendRequest(System.Func<CancellationToken, Task<HttpResponseMessage>> operation, CancellationToken token);

        Task<HttpResponseMessage> SendRequest(IHttpRequestRetryWrapper requestWrapper, CancellationToken token);

        bool IsNeed { get; }
    }
}
