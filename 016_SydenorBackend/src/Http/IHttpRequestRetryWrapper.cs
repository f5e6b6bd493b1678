/*
 * Starts an HTTP call that returns a response and takes a cancellation token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http
{
    public interface IHttpRequestRetryWrapper
    {
        Task<HttpResponseMessage> CallAsync(CancellationToken ct);
    }
}
