/*
 * Adapts an IOAuthTokenProvider to IOAuthTokenContainer by binding the cancellation token given at
 * construction to every call, so users of the container never pass one themselves.
 * GetAccessTokenAsync always passes false as the provider's second argument, and
 * InvalidateGrantToken simply forwards the call.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Http.Auth;

namespace Sydenor.Backend.Auth
{
    public class OAuthTokenOnTimeContainer : IOAuthTokenContainer
    {
        private readonly IOAuthTokenProvider oAuthTokenProvider;
        private readonly CancellationToken cancellationToken;

        public OAuthTokenOnTimeContainer(IOAuthTokenProvider oAuthTokenProvider, CancellationToken cancellationToken)
        {
            this.oAuthTokenProvider = oAuthTokenProvider;
            this.cancellationToken = cancellationToken;
        }

        public async Task<string> GetAccessTokenAsync()
        {
            return await oAuthTokenProvider.GetAccessTokenAsync(cancellationToken, false);
        }

        public void InvalidateGrantToken()
        {
            oAuthTokenProvider.InvalidateGrantToken(cancellationToken);
        }
    }
}
