using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Http;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Auth.AuthService
{
    /// <summary>
    /// Implements the persist-and-restore flow: an access token is traded for a long-lived
    /// persistence token, which can later be traded back for a fresh OAuth2 token.
    /// </summary>
    public class SydenorUserTokenPersistService : IUserPersistService
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly HttpClient httpClient;
        private readonly IOauthTokenOperationDataFactory tokenOperationDataFactory;

        /// <summary>
        /// Debug output needs both the logger's debug level and the auth debug flag, so normal
        /// debug builds do not log auth traffic.
        /// </summary>
        private static bool IsDebugLoggingEnabled => Log.IsDebugEnabled && AppConfig.DebugUserAuth;

        public SydenorUserTokenPersistService(IHttpClientFactory httpClientFactory,
            IOauthTokenOperationDataFactory tokenOperationDataFactory)
        {
            if (httpClientFactory == null)
            {
                throw new ArgumentNullException(nameof(httpClientFactory));
            }

            // One client is created per service instance and shared by every operation it sends.
            httpClient = httpClientFactory.CreateWithUA();
            this.tokenOperationDataFactory = tokenOperationDataFactory ?? throw new ArgumentNullException(nameof(tokenOperationDataFactory));
        }

        /// <summary>
        /// Never throws for request failures; any exception is logged as a warning and the result
        /// is null, so callers must treat null as "no persistence token".
        /// </summary>
        public async Task<string> GetPersistToken(OAuth2Token oAuth2Token)
        {
            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Try to get persistence token");
            }
            
            try
            {
                var operation = new UserPersistenceTokenOperation(oAuth2Token.AccessToken);
                var tokenData = await operation.SendDirectlyAsync(httpClient);

                if (IsDebugLoggingEnabled)
                {
                    Log.Debug("Auth - Access token has been persisted [HasPersistenceToken: {HasPersistenceToken}]",
                        !string.IsNullOrEmpty(tokenData?.PersistenceToken));
                }

                // A missing response or an empty token both come back as null or empty, never as
                // an exception.
                return tokenData?.PersistenceToken;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Auth - Persistence token cannot be loaded, cause: {Message}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Restore takes two round trips: the persistence token yields a custom token, which is
        /// then exchanged for an OAuth2 token. Unlike GetPersistToken, exceptions are not caught
        /// here.
        /// </summary>
        public async Task<OAuth2Token> GetRestoredUser(string persistToken)
        {
            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Try to restore access token");
            }

            var restoreOperation = new UserRestoreTokenOperation(persistToken);
            var response = await restoreOperation.SendDirectlyAsync(httpClient);

            // A null response or empty custom token means the session cannot be restored, so the
            // exchange step is skipped.
            if (string.IsNullOrEmpty(response?.CustomToken))
            {
                return null;
            }

            var exchangeOperation = new ExchangeCustomTokenOperation(response.CustomToken, tokenOperationDataFactory);
            return await exchangeOperation.SendDirectlyAsync(httpClient);
        }

        public async Task<OAuth2Token> Refresh(string refreshToken, CancellationToken ct)
        {
            var refreshAccessTokenOperation = new RefreshAccessTokenOperation(refreshToken, tokenOperationDataFactory, ct);
            return await refreshAccessTokenOperation.SendDirectlyAsync(httpClient);
        }
    }
}
