using System.Threading.Tasks;

namespace Sydenor.Backend.Auth
{
    /// <summary>
    /// Simple value container for oauth access token.
    /// </summary>
    public interface IOAuthTokenContainer
    {
        /// <summary>
        /// Asynchronous, so a token may be fetched or refreshed before it is returned.
        /// </summary>
        Task<string> GetAccessTokenAsync();

        void InvalidateGrantToken();
    }
}
