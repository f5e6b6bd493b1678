/*
 * Describes an API call by its retry policy, request id and cancellation token, and creates the
 * request operation that is sent.
 */
using System.Threading;

namespace Sydenor.Backend.Http.RequestManager
{
    public interface IHttpApiOperation
    {
        IRetryHttpRequestAsyncPolicy RetryPolicy { get; }

        string GetRequestId();

        void SetCancellationToken(CancellationToken ct);

        IHttpRequestOperation CreateOperation();
    }
}
