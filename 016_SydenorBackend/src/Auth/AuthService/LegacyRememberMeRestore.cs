#nullable enable

using System;
using System.Net.Http;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Settings;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Core;
using Sydenor.Http.Exceptions;

namespace Sydenor.Backend.Auth.AuthService
{
    /// <summary>
    /// Transitional only: encapsulates the “remember me via persisted credentials” flow
    /// implemented through the auth-provider BFF legacy restore endpoint
    /// (`UserRestoreTokenOperation` + `ExchangeCustomTokenOperation`).
    ///
    /// Classifies a Remember-Me token sent by go-sydenor and, for a legacy persistence token,
    /// recovers the user's OAuth tokens via the auth-provider BFF. Confined to the Remember-Me
    /// flow on purpose — it must not be wired into any other call site.
    /// </summary>
    [Obsolete("Remove after the 4.8 release together with the auth-provider persist/restore endpoints")]
    public class LegacyRememberMeRestore
    {
        // Exactly 20 chars is the discriminator between a persistence token and a go-sydenor JWT.
        private const int PersistenceTokenLength = 20;

        private readonly IHttpClientFactory httpClientFactory;
        private readonly IOauthTokenOperationDataFactory tokenOperationDataFactory;

        public LegacyRememberMeRestore(
            IHttpClientFactory httpClientFactory,
            IOauthTokenOperationDataFactory tokenOperationDataFactory)
        {
            this.httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            this.tokenOperationDataFactory = tokenOperationDataFactory ?? throw new ArgumentNullException(nameof(tokenOperationDataFactory));
        }

        /// <summary>
        /// True when <paramref name="rememberMeToken"/> is an auth-provider persistence token:
        /// exactly 20 chars of Firebase push-id characters <c>[A-Za-z0-9_-]</c>, which always
        /// start with <c>-</c>. A go-sydenor JWT is never exactly 20 chars.
        /// </summary>
        public static bool IsPersistenceToken(string? rememberMeToken)
        {
            // Null, any other length, or a first character other than '-' is rejected before the
            // character scan, so the index read never sees an empty string.
            if (rememberMeToken?.Length != PersistenceTokenLength || rememberMeToken[0] != '-')
            {
                return false;
            }

            // Every character must be in [A-Za-z0-9_-]; a single character outside that set means
            // the token is not a persistence token.
            foreach (char c in rememberMeToken)
            {
                if (!IsPushIdCharacter(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the user session from a persistence token: invalidate-and-mint via the BFF
        /// legacy restore endpoint (no Firebase JS SDK dependency), then exchange the resulting
        /// custom token for OAuth tokens via the normal BFF grant.
        /// Returns null when the restore yields no token (e.g. a 204 response).
        /// Throws OAuth2InvalidGrantException for an unknown/invalid persistence token so the
        /// caller can clear its stored credentials and navigate to the login screen.
        /// </summary>
        public async Task<OAuth2Token?> RestoreAsync(string persistenceToken)
        {
            // The client is created per call and disposed when this method returns, so both
            // requests below share it and none outlives the restore.
            using var httpClient = httpClientFactory.CreateWithUA();

            UserRestoreApiResponse? restore;
            try
            {
                // A validation error that is not an unknown-token case is not caught here and
                // reaches the caller unchanged.
                restore = await new UserRestoreTokenOperation(persistenceToken).SendDirectlyAsync(httpClient);
            }
            catch (ApiGatewayValidationException e) when (IsUnknownPersistenceToken(e))
            {
                // Rethrown as an invalid grant so the caller handles an unknown persistence token
                // like any other rejected login.
                throw new OAuth2InvalidGrantException(
                    "unknown_persistence_token",
                    e.Error?.Message ?? e.Message);
            }

            // A null response or an empty custom token ends the restore without calling the
            // exchange step.
            if (string.IsNullOrEmpty(restore?.CustomToken))
            {
                return null;
            }

            // The custom token is known to be non-empty here, so the null-forgiving operators only
            // quiet the nullable analysis.
            var exchangeOperation = new ExchangeCustomTokenOperation(restore!.CustomToken!, tokenOperationDataFactory);
            return await exchangeOperation.SendDirectlyAsync(httpClient);
        }

        /// <summary>
        /// Either a 404 status or the "unknown_persistence_token" error code counts as unknown;
        /// other validation failures are not remapped.
        /// </summary>
        private static bool IsUnknownPersistenceToken(ApiGatewayValidationException e)
            => (int)e.HttpStatusCode == 404
               || e.Error?.Code == "unknown_persistence_token";

        private static bool IsPushIdCharacter(char c)
            => c is ((>= 'A' and <= 'Z') or (>= 'a' and <= 'z') or (>= '0' and <= '9') or '_' or '-');
    }
}
