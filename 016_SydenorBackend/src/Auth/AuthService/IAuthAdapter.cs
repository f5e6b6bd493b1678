/*
 * Exchanges an email and password for an OAuth2 token, asynchronously.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Auth.OAuth2;

namespace Sydenor.Backend.Auth.AuthService
{
    public interface IAuthAdapter
    {
        Task<OAuth2Token> LoginByUserCredentialsAsync(string email, string password);
    }
}
