/*
 * Turns an OAuth2 token into a persistence token, restores a token from one, and refreshes.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Auth.OAuth2;

namespace Sydenor.Backend.Auth.AuthService
{
    public interface IUserPersistService : IUserRefreshService
    {
        Task<string> GetPersistToken(OAuth2Token token);
        
        Task<OAuth2Token> GetRestoredUser(string persistToken);
    }
}
