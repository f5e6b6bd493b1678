/*
 * Contract for getting an access token asynchronously and for invalidating the grant token it
 * holds.
 */
using System.Threading.Tasks;

namespace Sydenor.Http.Auth
{
    public interface IOAuthTokenContainer
    {
        Task<string> GetAccessTokenAsync();

        void InvalidateGrantToken();
    }
}
