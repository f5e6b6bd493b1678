using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Auth;

namespace Sydenor.Backend.Auth.AuthService
{
    /// <summary>
    /// Provides a ready to use AccessToken. That means in cases like expired access token it updates it if refresh token is present.
    /// </summary>
    public interface IOAuthTokenProvider : IRequestOAuthTokenProvider
    {
        /// <summary>
        /// Lets callers tell whether a user token is held before asking for one.
        /// </summary>
        bool HasUserToken { get; }
        
        /// <summary>
        /// Nullable, so callers must handle the case where no expiration value exists.
        /// </summary>
        DateTime? TokenExpiration { get; }
        
        /// <summary>
        /// Checks validity of current access token and update if needed
        /// </summary>
        /// <param name="force">
        /// True: forced update regardless of validity of current token.
        /// False: update only if current token is invalid  
        /// </param>
        Task<string> GetAccessTokenAsync(CancellationToken ct, bool force = false);
        
        /// <summary>
        /// Synchronous even though it takes a cancellation token.
        /// </summary>
        void InvalidateGrantToken(CancellationToken ct);

        string FirebaseUid { get; }
    }
}
