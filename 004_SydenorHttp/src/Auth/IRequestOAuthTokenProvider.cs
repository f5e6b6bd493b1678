/*
 * Contract that returns a token container for a request, given a cancellation token.
 */
using System.Threading;

namespace Sydenor.Http.Auth
{
    public interface IRequestOAuthTokenProvider
    {
        IOAuthTokenContainer GetTokenContainer(CancellationToken ct);
    }
}
