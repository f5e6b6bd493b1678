/*
 * Contract for an API call that exposes its retry policy and request id, accepts a cancellation
 * token, and builds the request operation to send.
 */
using System.Threading;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Http.Core
{
    public interface IHttpApiOperation
    {
        IRetryHttpRequestAsyncPolicy RetryPolicy { get; }

        string GetRequestId();

        void SetCancellationToken(CancellationToken ct);

        IHttpRequestOperation CreateOperation();
    }
}
