/*
 * Contract wrapping one request call that takes a cancellation token and returns the response.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Retry
{
    public interface IHttpRequestRetryWrapper
    {
        Task<System.Net.Http.HttpResponseMessage> CallAsync(CancellationToken ct);
    }
}
