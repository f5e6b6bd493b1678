/*
 * Holds an access token, its refresh token and an absolute expiry time that is computed when the
 * API response is wrapped.
 */
using System;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Auth.OAuth2
{
    public class OAuth2Token
    {
        public string AccessToken { get; }
        public string RefreshToken { get; }
        public DateTime ExpiredAt { get; }

        public OAuth2Token(OAuthTokenApiResponse rawToken)
        {
            AccessToken = rawToken.AccessToken;
            RefreshToken = rawToken.RefreshToken;
            // An ExpiresIn of 3600 gives an expiry one hour after construction. The development
            // AlwaysRefreshToken flag replaces this with one minute.
            var expiredAt = DateTimeUtils.Now.AddSeconds(rawToken.ExpiresIn);
            ExpiredAt = AppConfig.Development.AlwaysRefreshToken ? DateTimeUtils.Now.AddMinutes(1) : expiredAt;
        }

        public bool IsExpiredNow()
        {
            // The check is inclusive, so a token expiring exactly now counts as expired.
            return ExpiredAt <= DateTimeUtils.Now;
        }

        public bool IsAccessTokenValid()
        {
            return !string.IsNullOrEmpty(AccessToken);
        }

        // Backends may rotate the refresh token on renewal; the previous one is then
        // already invalidated and must not be kept for future renewals.
        public bool HasRotatedRefreshToken(string previousRefreshToken)
        {
            // Uses an ordinal comparison, and an empty new token never counts as a rotation. For
            // example, previous "A" with new "B" is a rotation, while new "A" or "" is not.
            return !string.IsNullOrEmpty(RefreshToken)
                 && !string.Equals(RefreshToken, previousRefreshToken, StringComparison.Ordinal);
        }
    }
}
