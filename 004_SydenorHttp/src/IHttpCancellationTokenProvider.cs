/*
 * Contract supplying two cancellation tokens: one for user operations and one general.
 */
using System.Threading;

namespace Sydenor.Http
{
    public interface IHttpCancellationTokenProvider
    {
        CancellationToken GetUserOperationToken();

        CancellationToken GetOperationToken();
    }
}
