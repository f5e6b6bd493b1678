/*
 * Contract exposing an operation's cancellation token and whether it is cancelled.
 */
using System.Threading;

namespace Sydenor.Http.Operation
{
    public interface IRequestOperation
    {
        CancellationToken CancellationToken { get; }

        bool IsCancelled { get; }
    }
}
