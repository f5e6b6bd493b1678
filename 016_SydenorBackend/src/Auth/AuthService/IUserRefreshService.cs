/*
 * Trades a refresh token for a new OAuth2 token, with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.OAuth2;

namespace Sydenor.Backend.Auth.AuthService
{
    public interface IUserRefreshService
    {
        Task<OAuth2Token> Refresh(string refreshToken, CancellationToken ct = default);
    }
}
