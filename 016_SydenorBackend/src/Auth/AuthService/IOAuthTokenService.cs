/*
 * Adds token lifecycle control to the token provider: starting from a token and a refresh service,
 * replacing the user token, logging out and exchanging a custom token.
 */
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Refreshing;

namespace Sydenor.Backend.Auth.AuthService
{
    public interface IOAuthTokenService : IOAuthTokenProvider, IRefreshable
    {
        void Init(OAuth2Token newToken, IUserRefreshService userRefreshService);

        void Logout();

        void SetUserToken(OAuth2Token token);

        System.Threading.Tasks.Task<OAuth2Token> ExchangeCustomToken(string customToken);
    }
}
