/*
 * Holds the signed-in user's OAuth2 token and keeps it fresh. GetAccessTokenAsync waits for any
 * running refresh, throws when no token is held, and refreshes when the token is expired or the
 * caller forces it. Refreshes run through three OnlyOneTask wrappers, so a caller can join a
 * refresh already in progress. The network call itself goes to the IUserRefreshService given to
 * Init, and a result is applied only if the token has not been replaced meanwhile. A timed check
 * set at five sixths of the token lifetime lets RefreshAsync renew early, while failed forced
 * refreshes publish ApiForceLogoutMessage and clear the token.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.Messages;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Jwt;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User;
using NLog;
using Sydenor.Http.Auth;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Core;
using PeldaRia.Logging;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Auth.AuthService
{
    public class SydenorOAuthTokenService : EventAggregatorSubscriber, IOAuthTokenService
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug output needs both NLog's debug level and the app's DebugUserAuth setting.
        /// </summary>
        private static bool IsDebugLoggingEnabled
            => Log.IsDebugEnabled && AppConfig.Debug.DebugUserAuth;

        // NOTE: Accessed by multiple threads
        private OAuth2Token? token;

        private IUserRefreshService? userRefreshService;
        /// <summary>
        /// Expiry-driven refresh; it hands off to forceRefreshTokenTask when the token is still
        /// expired after waiting.
        /// </summary>
        private OnlyOneTask<bool> refreshTokenTask;
        /// <summary>
        /// Forced refresh, which also maps refresh errors to logout messages and token clearing.
        /// </summary>
        private OnlyOneTask<bool> forceRefreshTokenTask;
        /// <summary>
        /// Wraps the single network call so forced and proactive refreshes share one request.
        /// </summary>
        private OnlyOneTask<RefreshOutcome> refreshTokenInternalTask;

        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly IJwtTokenDataProvider jwtTokenDataProvider;
        /// <summary>
        /// Timing gate for RefreshAsync; NextTokenRefreshTime activates it and clearing the token
        /// stops it.
        /// </summary>
        private readonly ConstantRetryCheck accessTokenRefreshCheck;
        private readonly HttpClient httpClient;
        private readonly IOauthTokenOperationDataFactory tokenOperationDataFactory;

        public SydenorOAuthTokenService(Caliburn.Micro.IEventAggregator messenger,
            ICurrentDateTimeProvider currentDateTimeProvider,
            IJwtTokenDataProvider jwtTokenDataProvider,
            IHttpClientFactory httpClientFactory,
            IOauthTokenOperationDataFactory tokenOperationDataFactory
            ) : base(messenger, true)
        {
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
            this.jwtTokenDataProvider = jwtTokenDataProvider ?? throw new ArgumentNullException(nameof(jwtTokenDataProvider));
            if (httpClientFactory == null) throw new ArgumentNullException(nameof(httpClientFactory));
            httpClient = httpClientFactory.CreateWithUA();
            this.tokenOperationDataFactory = tokenOperationDataFactory ?? throw new ArgumentNullException(nameof(tokenOperationDataFactory));
            ResetRefreshTasks();
            
            accessTokenRefreshCheck = new ConstantRetryCheck(this.currentDateTimeProvider);
        }

        public bool HasUserToken => token != null;

        public bool HasValidUserAccessToken => token != null && token.IsAccessTokenValid();

        public string? FirebaseUid { get; private set; }

        public DateTime? TokenExpiration => token?.ExpiredAt;

        public async Task<string?> GetAccessTokenAsync(CancellationToken ct, bool force = false)
        {
            ct.ThrowIfCancellationRequested();

            // Cancellation is checked again after the await, so a caller cancelled during a
            // refresh gets OperationCanceledException instead of a token.
            await CheckAsync(force, ct);
            ct.ThrowIfCancellationRequested();

            // May be null even after CheckAsync succeeds, because a cancelled forced refresh can
            // clear the token and return false.
            return GetAccessToken();
        }

        public void InvalidateGrantToken(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            // Starts a forced refresh without awaiting it here.
            forceRefreshTokenTask.GetOrInvokeAsync(ct).AsyncCall();
        }

        public IOAuthTokenContainer GetTokenContainer(CancellationToken ct)
        {
            // The check is started without awaiting, so the container is returned before any
            // refresh has finished.
            CheckAsync(false, ct).AsyncCall();

            return new OAuthTokenOnTimeContainer(this, ct);
        }

        /// <summary>
        /// Replacing the three task wrappers before setting the token means a refresh still running
        /// for the previous session is no longer reachable through these fields.
        /// </summary>
        public void Init(OAuth2Token? newToken, IUserRefreshService? refreshService)
        {
            userRefreshService = refreshService;
            ResetRefreshTasks();
            SetUserToken(newToken);
        }
        
        private void ResetRefreshTasks()
        {
            refreshTokenTask = new OnlyOneTask<bool>(RefreshTokenAsync);
            forceRefreshTokenTask = new OnlyOneTask<bool>(ForceRefreshTokenAsync);
            refreshTokenInternalTask = new OnlyOneTask<RefreshOutcome>(InternalRefreshTokenAsync);
        }

        /// <summary>
        /// An empty string also throws ArgumentNullException. The returned token is not stored; the
        /// caller must pass it to Init or SetUserToken.
        /// </summary>
        public async Task<OAuth2Token?> ExchangeCustomToken(string customToken)
        {
            if (string.IsNullOrEmpty(customToken))
            {
                throw new ArgumentNullException(nameof(customToken));
            }

            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Exchanging custom token for access token");
            }

            var operation = new ExchangeCustomTokenOperation(customToken, tokenOperationDataFactory);
            return await operation.SendDirectlyAsync(httpClient);
        }

        public void SetUserToken(OAuth2Token? newToken)
        {
            if (newToken != null)
            {
                // Update the Firebase UID and refresh schedule only when the access token changes.
                if (!string.Equals(newToken.AccessToken, token?.AccessToken))
                {
                    UpdateFirebaseUserUid(newToken.AccessToken);
                    NextTokenRefreshTime(newToken);
                }
            }
            else
            {
                accessTokenRefreshCheck.Stop();
                FirebaseUid = null;
            }

            // The reference is swapped atomically as the last step, after the UID and refresh
            // schedule have been updated.
            System.Threading.Interlocked.Exchange(ref token, newToken);
        }

        private void UpdateFirebaseUserUid(string? accessTokenValue)
        {
            try
            {
                // Any failure in decoding the JWT or reading its user_id claim leaves FirebaseUid
                // null instead of propagating.
                var at = jwtTokenDataProvider.Decode(accessTokenValue!);

                FirebaseUid = at.Payload["user_id"].ToString()!; // user_id == firebase_id
            }
            catch (Exception e)
            {
                Log.Error(e, "Application can not parse FUID");
                FirebaseUid = null;
            }
        }

        public void Logout()
        {
            // Init with nulls drops the refresh service, recreates the task wrappers, clears the
            // token and stops the timed check.
            Init(null, null);
            FirebaseUid = null;
        }

        /// <summary>
        /// Proactive renewal: it does nothing when no token is held, the timed check is not yet
        /// due, or a forced or internal refresh is already running.
        /// </summary>
        public async Task RefreshAsync()
        {
            if (token == null)
            {
                return;
            }

            if (!accessTokenRefreshCheck.CheckRetry())
            {
                // NOTE: not the time yet... Waiting for the next time to check
                return;
            }
            
            // NOTE: The operation may be triggered from different places after resume. Just skip it then already in progress
            if (forceRefreshTokenTask.Get() != null 
                || refreshTokenInternalTask.Get() != null)
            {
                return;
            }

            try
            {
                // This goes straight to the internal task and bypasses ForceRefreshTokenAsync, so
                // an invalid grant here is only debug-logged and causes no logout.
                var outcome = await refreshTokenInternalTask.GetOrInvokeAsync();
                ApplyRefreshResult(outcome);
            }
            catch (Exception e)
            {
                if (IsDebugLoggingEnabled)
                {
                    Log.Debug(e, "Auth - Unable to refresh token in advance [FirebaseUid: {FirebaseUid}]", FirebaseUid);
                }
            }
        }

        public OAuth2Token? GetOAuth2Token() => token;

        public string? GetAccessToken() => token?.AccessToken;

        private async Task CheckAsync(bool force, CancellationToken ct)
        {
            // Waiting for running refreshes first lets the null and expiry checks below see their
            // results.
            await refreshTokenTask.AwaitIfRunningAsync();
            await forceRefreshTokenTask.AwaitIfRunningAsync();

            if (token == null)
            {
                throw new OAuth2InvalidGrantException("invalid_firebase_token",
                    "No Auth token available in SydenorOAuthTokenService");
            }

            // Expiry wins over force: an expired token with force set runs the expiry path, which
            // delegates to the forced refresh anyway.
            if (token.IsExpiredNow())
            {
                await refreshTokenTask.GetOrInvokeAsync(ct);
            }
            else if (force)
            {
                await forceRefreshTokenTask.GetOrInvokeAsync(ct);
            }
        }

        private void OnInvalidGrant()
        {
            Log.Warn("OAuth: user must login again, id: {UserId}", FirebaseUid);
            messenger.PublishOnCurrentThread(new ApiForceLogoutMessage(FirebaseUid, false));
        }

        private void OnInvalidClient()
        {
            Log.Warn("OAuth: invalid app version: {UserId}", FirebaseUid);
            messenger.PublishOnCurrentThread(new ApiForceLogoutMessage(FirebaseUid, true));
        }
        
        /// <summary>
        /// Reference equality, so a token replaced during a request counts as stale even if its
        /// strings are identical.
        /// </summary>
        private bool IsCurrent(OAuth2Token? requestToken) => ReferenceEquals(token, requestToken);

        private void ApplyRefreshResult(RefreshOutcome outcome)
        {
            // A null result for a still-current token clears it; for example, a 401 reply makes
            // BaseTokenOperation return null and the user loses the token with no logout message.
            if (IsCurrent(outcome.RequestToken))
            {
                SetUserToken(outcome.Result);
            }

            // The rotation message is published even when the result was too stale to be stored,
            // using the UID captured at request time.
            if (outcome.Result != null && outcome.Result.HasRotatedRefreshToken(outcome.RequestToken?.RefreshToken))
            {
                messenger.PublishOnCurrentThread(new RefreshTokenChangedMessage(
                    outcome.FirebaseUid,
                    outcome.RequestToken?.RefreshToken,
                    outcome.Result.RefreshToken));
            }
        }

        /// <summary>
        /// Returns false when Init has not supplied a refresh service, no token is held, or the
        /// caller cancelled. Returns true without a request when a concurrent forced refresh has
        /// already renewed the token.
        /// </summary>
        private async Task<bool> RefreshTokenAsync(CancellationToken ct)
        {
            if (userRefreshService == null || token == null || ct.IsCancellationRequested)
            {
                return false;
            }

            // NOTE: The operation may not start refreshing until a user prolongs his/her session
            await forceRefreshTokenTask.AwaitIfRunningAsync();
            // NOTE: Do not proceed in the case of cancellation
            if (ct.IsCancellationRequested)
            {
                return false;
            }

            if (token.IsExpiredNow())
            {
                return await forceRefreshTokenTask.GetOrInvokeAsync(ct);
            }

            // NOTE: Do not proceed in the case of cancellation
            if (ct.IsCancellationRequested)
            {
                return false;
            }

            // NOTE: Otherwise - it's force refreshing or another token refresh operation is running right now
            return true;
        }
        
        private async Task<bool> ForceRefreshTokenAsync(CancellationToken ct)
        {
            // Captured before the request so the error handlers can tell whether the failure still
            // concerns the current session.
            var requestToken = token;

            try
            {
                ct.ThrowIfCancellationRequested();
                var outcome = await refreshTokenInternalTask.GetOrInvokeAsync(ct);
                ct.ThrowIfCancellationRequested();

                ApplyRefreshResult(outcome);

                return true;
            }
            catch (OAuth2InvalidClientException)
            {
                // An invalid client always forces a logout with the app-version flag set, even if
                // the token was replaced meanwhile.
                OnInvalidClient();
                SetUserToken(null);
                throw;
            }
            catch (OAuth2InvalidGrantException)
            {
                if (IsCurrent(requestToken))
                {
                    OnInvalidGrant();
                    SetUserToken(null);
                }
                throw;
            }
            catch (OperationCanceledException)
            {
                // A caller's own cancellation keeps the current token; other cancellations drop it without a logout message.
                if (IsCurrent(requestToken) && !ct.IsCancellationRequested)
                {
                    SetUserToken(null);
                }
                return false;
            }
            catch (Exception e)
            {
                if (IsCurrent(requestToken))
                {
                    OnInvalidGrant();
                    SetUserToken(null);
                }

                // Any other failure surfaces as an invalid grant, so callers of CheckAsync see one
                // exception type for unexpected refresh errors.
                throw new OAuth2InvalidGrantException("invalid_firebase_token",
                    "Failed to refresh access token. Error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Carries the token and UID as they were when the request started, together with the
        /// result, so ApplyRefreshResult can detect staleness and report rotation for the right
        /// user.
        /// </summary>
        private readonly struct RefreshOutcome
        {
            public RefreshOutcome(OAuth2Token? requestToken, string? firebaseUid, OAuth2Token? result)
            {
                RequestToken = requestToken;
                FirebaseUid = firebaseUid;
                Result = result;
            }

            public OAuth2Token? RequestToken { get; }
            public string? FirebaseUid { get; }
            public OAuth2Token? Result { get; }
        }

        private async Task<RefreshOutcome> InternalRefreshTokenAsync()
        {
            // Snapshots are taken before the await, because the token and UID may change while the
            // request is in flight.
            var requestToken = token;
            var requestFirebaseUid = FirebaseUid;
            var refreshService = userRefreshService!;
            
            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Try to refresh OAuth2 token [FirebaseUid: {FirebaseUid}, ExpiredAt: {ExpiredAt:o}]", requestFirebaseUid, requestToken?.ExpiredAt);
            }

            var refreshedToken = await refreshService.Refresh(requestToken?.RefreshToken);

            return new RefreshOutcome(requestToken, requestFirebaseUid, refreshedToken);
        }
        
        /// <summary>
        /// Example: a token expiring 60 minutes from now gets its first proactive refresh 50
        /// minutes from now and retries every 100 seconds (60 min / 36). An already-expired token
        /// returns early and leaves the previous check state untouched.
        /// </summary>
        private void NextTokenRefreshTime(OAuth2Token? token)
        {
            if (token == null)
            {
                return;
            }

            var now = currentDateTimeProvider.GetNow(); // UTC
            var totalExpirationTime = token.ExpiredAt - now; // UTC Timestamp
            if (totalExpirationTime.TotalMilliseconds <= 0)
            {
                return;
            }

            var startTime = new DateTime(now.Ticks + (totalExpirationTime.Ticks * 5) / 6, DateTimeKind.Utc);
            var interval = new TimeSpan(totalExpirationTime.Ticks / 36);

            accessTokenRefreshCheck.Activate(interval, startTime);

            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - New access token has been set. The first refresh will be at {Start:o} UTC with interval {Interval} for further attempts", startTime, interval);
            }
        }
    }
}
