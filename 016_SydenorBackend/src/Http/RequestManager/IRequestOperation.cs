/*
 * A request's cancellation token, plus a flag saying it was cancelled.
 */
using System.Threading;

namespace Sydenor.Backend.Http.RequestManager
{
    public interface IRequestOperation
    {
        CancellationToken CancellationToken { get; }

        bool IsCancelled { get; }
    }
}
