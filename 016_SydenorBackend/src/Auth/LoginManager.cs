/*
 * Signs a user in from one of three token sources: a remembered refresh token restored at startup,
 * a custom token exchange, or email and password. It then hands the token to the OAuth token
 * service and loads the user's profile, feature flags and user container. Every path goes through
 * DoSignIn, which refuses a second login while one runs, checks the token, records or clears
 * remember me data and finishes in InitAfterLogin. Remember me data is kept per uid through
 * UserDao in encrypted form, and the app settings hold the uid that LoginLastLoggedUser restores
 * on the next start. Rotated refresh tokens arrive as RefreshTokenChangedMessage and replace the
 * stored one, while Logout tears the session down and clears the stored uid.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Auth.Messages;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Startup;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Util;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Retry;
using PeldaRia.Logging;
using PeldaRia.Utils.Security;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Auth
{
    [UsedImplicitly]
    public class LoginManager : EventAggregatorSubscriber, ILoginManager, IHandle<RefreshTokenChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Debug auth logs need both the logger's debug level and the DebugUserAuth app flag, and
        /// every debug message in this class is gated on this.
        /// </summary>
        private static bool IsDebugLoggingEnabled => Log.IsDebugEnabled && AppConfig.Debug.DebugUserAuth;

        /// <summary>
        /// Attempt number passed to userProfileManager.InitAsync for the profile load done at
        /// login.
        /// </summary>
        private const int LoadingUserDataAttemptNumberLogIn = 1;
        /// <summary>
        /// Stored as the logged uid whenever no user should be restored on the next start.
        /// </summary>
        private const string NoRememberedLoggedFirebaseUid = "";

        private readonly AppSettingsManager settingsManager;
        private readonly IUserContainer userContainer;
        private readonly ILoggingManager loggingManager;
        private readonly IUserRefreshService userRefreshService;
        private readonly LegacyRememberMeRestore legacyRememberMeRestore;
        private readonly UserDao userDao;
        private readonly IOAuthTokenService oAuthTokenService;
        private readonly IHttpRequestManager requestManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly ICancellationManager cancellationManager;
        private readonly IUserProfileManager userProfileManager;
        /// <summary>
        /// Stops DoSignIn from starting a second login before the first finishes.
        /// CheckAndSetLoginInProgress sets it and DoSignIn's finally block clears it.
        /// </summary>
        private bool loginInProgress;
        private readonly IAuthAdapter authAdapter;

        /// <summary>
        /// The uid is set only at the end of InitAfterLogin, so IsLogged stays false for the whole
        /// login flow.
        /// </summary>
        public bool IsLogged => !string.IsNullOrEmpty(LoggedUserFirebaseUid);
        public string LoggedUserFirebaseUid { get; private set; }

        public LoginManager(AppSettingsManager settingsManager, IUserContainer userContainer,
            ILoggingManager loggingManager, IOAuthTokenService oAuthTokenService,
            IHttpRequestManager requestManager, ICancellationManager cancellationManager,
            IEventAggregator messenger, IFeatureFlagManager featureFlagManager,
            IOauthTokenOperationDataFactory tokenOperationDataFactory, IUserProfileManager userProfileManager) : base(messenger, true)
        {
            this.settingsManager = settingsManager;
            this.userContainer = userContainer;
            this.loggingManager = loggingManager;
            this.oAuthTokenService = oAuthTokenService;
            this.requestManager = requestManager;
            this.cancellationManager = cancellationManager;
            this.featureFlagManager = featureFlagManager;
            this.userProfileManager = userProfileManager;
            // UserDao and the HTTP client factory come from the IoC container rather than from the
            // constructor. The three auth helpers below share that factory and the token operation
            // data factory.
            userDao = IoC.Get<UserDao>();
            var httpClientFactory = IoC.Get<IHttpClientFactory>();
            authAdapter = new SydenorAuthAdapter(httpClientFactory, tokenOperationDataFactory);
            userRefreshService = new SydenorUserRefreshService(httpClientFactory, tokenOperationDataFactory);
            legacyRememberMeRestore = new LegacyRememberMeRestore(httpClientFactory, tokenOperationDataFactory);
        }

        public async Task<IUserProfile> LoginLastLoggedUser()
        {
            // This is the uid saved by SetRememberUser on a remembered login. When no uid is
            // stored, nothing is restored and the result is null.
            var firebaseUid = settingsManager.Load().LoggedUserFirebaseUid;
            if (string.IsNullOrEmpty(firebaseUid))
            {
                return null;
            }

            return await LoginUserByFirebaseUid(firebaseUid);
        }

        public async Task<IUserProfile> LoginUserByFirebaseUid(string firebaseUid)
        {
            // Restoring always remembers the user again, so a successful restore writes the
            // refresh token it got back to storage.
            return await DoSignIn(() => RestoreRememberedTokenOrForget(firebaseUid),
                rememberMe: true, nameof(LoginUserByFirebaseUid));
        }

        private async Task<OAuth2Token> RestoreRememberedTokenOrForget(string firebaseUid)
        {
            try
            {
                return await RestoreRememberedToken(firebaseUid);
            }
            catch (Exception ex) when (!IsTransientLoginFailure(ex))
            {
                if (IsDebugLoggingEnabled)
                {
                    Log.Debug(ex, "Auth - Remembered user cannot be restored, the remember me token is deleted");
                }
                // The exception filter lets only non-transient failures reach this point. For
                // example, an HttpRequestException keeps the stored token for a retry on the next
                // start, while the NullReferenceException thrown for a missing token deletes it.
                RemoveRememberMe(firebaseUid);
                throw;
            }
        }

        // Api gateway or network outage: keep the remember me token so the next start can retry.
        // Everything else (missing or invalid token) means the session is really gone.
        private static bool IsTransientLoginFailure(Exception ex)
        {
            switch (ex)
            {
                case HttpRequestException _:
                case TimeoutException _:
                case OperationCanceledException _:
                    return true;
                case Sydenor.Http.Exceptions.ApiGatewayResponseException gatewayException:
                    // Gateway errors count as transient only for server-side status codes. A 503
                    // keeps the remember me token, while a 401 or 404 drops it.
                    return (int)gatewayException.HttpStatusCode >= 500;
                default:
                    return false;
            }
        }

        public async Task<IUserProfile> LoginByCustomToken(string customToken)
        {
            // A custom token login is never remembered, so SetRememberUser clears any stored token
            // for the uid.
            return await DoSignIn(() => oAuthTokenService.ExchangeCustomToken(customToken),
                rememberMe: false, nameof(LoginByCustomToken));
        }

        public async Task<IUserProfile> LoginByPassword(string email, string password, bool rememberMe)
        {
            return await DoSignIn(() => authAdapter.LoginByUserCredentialsAsync(
                    ClearString(email), ClearString(password)),
                rememberMe: rememberMe, nameof(LoginByPassword));
        }

        public void Logout()
        {
            // Calling Logout with no logged user does nothing and leaves the stored uid untouched.
            if (!IsLogged)
            {
                return;
            }

            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - User logout attempt [FirebaseUid: {FirebaseUid}]", LoggedUserFirebaseUid);
            }
            // The uid is cleared first, so IsLogged is already false while the user container and
            // token service are being torn down.
            LoggedUserFirebaseUid = string.Empty;
            userContainer.LogoutAll();
            userContainer.RemoveAll();
            cancellationManager.CancelAllUserOperation();
            oAuthTokenService.Logout();
            // Only the last-logged uid is reset. Each user's remember me data stays in UserDao, so
            // GetRememberedUsers still lists them.
            SaveLoggedUser(NoRememberedLoggedFirebaseUid);
            // The profile cache clear is not awaited, so Logout may return before that work
            // finishes.
            userProfileManager.ClearCachedDataAsync().AsyncCall();
            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - User logout success [FirebaseUid: {FirebaseUid}]",
                    LoggedUserFirebaseUid);
            }
        }

        public IReadOnlyList<RememberMeUserData> GetRememberedUsers()
        {
            // Keeps only users whose stored, still encrypted remember me value is non-empty. The
            // check does not decrypt the value, so one that cannot be decrypted still counts.
            var userDataList = userDao.GetAll();
            userDataList.RemoveAll(u => string.IsNullOrEmpty(GetRememberMe(u.FirebaseUid)));
            return userDataList.AsReadOnly();
        }

        public void RemoveRememberMe(string firebaseUid)
        {
            // Passes a null token, which PersistRememberUser writes through EncryptRememberMe and
            // then follows by resetting the last-logged uid.
            PersistRememberUser(firebaseUid, null);
        }

        public async Task<bool> CheckUserEmailAsync(string email)
        {
            // Retries up to three times with no delay between attempts.
            var apiOperation = new CheckUserEmailApiOperation(email,
                new RetryHttpRequestAsyncPolicy.Builder()
                    .WithConstDelay(maxRetries: 3, delay: 0)
                    .Build());
            var response = await apiOperation.SendAsync(requestManager, QueueId.Main);
            // The API reports whether the email is free, so this method returns true when the
            // email is already taken.
            return !response.Available;
        }

        private async Task<IUserProfile> DoSignIn(Func<Task<OAuth2Token>> tokenRetrieve, bool rememberMe,
            [CallerMemberName] string caller = null)
        {
            // Called before the try block so that a rejected second login never reaches the
            // finally block and clears the flag of the login still running.
            CheckAndSetLoginInProgress();
            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Login attempt started [Initiator: {Caller}]", caller);
            }

            try
            {
                var token = await tokenRetrieve();
                // A null token, or one with an empty access token, aborts the login before any
                // service is initialised.
                if (token?.IsAccessTokenValid() != true)
                {
                    throw new InvalidOperationException("Login did not return an access token");
                }
                if (IsDebugLoggingEnabled)
                {
                    Log.Debug("Auth - Access token retrieval on login success [Initiator: {Caller}]",
                        caller);
                }

                StartupTelemetry.Resume();

                // The uid is read from the token service only after Init has given it the new
                // token. A token without a uid stops the login before any local user settings are
                // created.
                oAuthTokenService.Init(token, userRefreshService);
                cancellationManager.UserInit();
                var firebaseUid = oAuthTokenService.FirebaseUid;
                if (string.IsNullOrEmpty(firebaseUid))
                {
                    throw new InvalidOperationException("Access token does not carry the user id");
                }
                userDao.CreateLocalSettingsIfNotExist(firebaseUid);
                // Only a remembered login stores the refresh token. Otherwise a null token clears
                // the remember me data for this uid.
                SetRememberUser(firebaseUid, rememberMe ? token : null);
                return await InitAfterLogin();
            }
            finally
            {
                // Runs on success and on every failure after the guard, so a failed login never
                // blocks the next attempt.
                loginInProgress = false;
            }
        }

        private void CheckAndSetLoginInProgress()
        {
            if (loginInProgress)
            {
                throw new InvalidOperationException("Login already running");
            }
            loginInProgress = true;
        }

        private async Task<OAuth2Token> RestoreRememberedToken(string firebaseUid)
        {
            // A stored value that fails to decrypt comes back null and is treated like a missing
            // one. The exception below is non-transient, so RestoreRememberedTokenOrForget then
            // removes the value.
            var rememberMe = DecryptRememberMe(GetRememberMe(firebaseUid));
            if (string.IsNullOrEmpty(rememberMe))
            {
                throw new NullReferenceException("Refresh token null or empty");
            }

            OAuth2Token token;
            // A legacy persistence token is exchanged through LegacyRememberMeRestore, and any
            // other value is used as a refresh token. DoSignIn then stores the new token's refresh
            // token in place of the old value, or removes the remember me data if the new token
            // has none.
            bool isLegacyPersistenceToken = LegacyRememberMeRestore.IsPersistenceToken(rememberMe);
            if (isLegacyPersistenceToken && IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Migrating legacy persistence token to refresh token [FirebaseUid: {FirebaseUid}]",
                    firebaseUid);
            }
            token = isLegacyPersistenceToken
                ? await legacyRememberMeRestore.RestoreAsync(rememberMe)
                : await userRefreshService.Refresh(rememberMe, CancellationToken.None);

            if (token?.IsAccessTokenValid() != true)
            {
                throw new InvalidOperationException("OAuth token null or empty");
            }

            return token;
        }

        private async Task<IUserProfile> InitAfterLogin()
        {
            IUserProfile userProfile;
            // Each init step runs inside its own named startup telemetry span.
            using (StartupTelemetry.Span("profile_fetch"))
            {
                userProfile = await userProfileManager.InitAsync(LoadingUserDataAttemptNumberLogIn);
            }
            // Saving the profile's remember me data here is what lets GetRememberedUsers list this
            // user.
            userDao.Save(userProfile.ToRememberMeUserData());
            // Feature flags are optional. Without a manager, the user container is configured with
            // null.
            if (featureFlagManager != null)
            {
                using (StartupTelemetry.Span("feature_flags"))
                {
                    await featureFlagManager.InitAsync(userProfile);
                }
            }
            using (StartupTelemetry.Span("user_container"))
            {
                userContainer.Configure(userProfile, featureFlagManager);
            }
            // Set only after the profile, flags and container configuration succeed, so a failure
            // in any of them leaves IsLogged false. userContainer.Init then runs with the user
            // already marked as logged in.
            LoggedUserFirebaseUid = userProfile.FirebaseUid;
            userContainer.Init();
            loggingManager.HandlePreviousAppCrash();
            return userProfile;
        }

        private void SetRememberUser(string firebaseUid, OAuth2Token token)
        {
            // Two cases end here: a null token, which means the user is not remembered, and a
            // token with no refresh token. Only the second case logs a warning.
            if (string.IsNullOrEmpty(token?.RefreshToken))
            {
                if (token != null)
                {
                    Log.Warn("Auth - Token without refresh token cannot be remembered [FirebaseUid: {FirebaseUid}]",
                        firebaseUid);
                }
                RemoveRememberMe(firebaseUid);
                // Without remember me the user does not survive an app restart, so restoring
                // must never point at this uid (it would fail with a missing key and wipe any
                // remember me token still on disk).
                SaveLoggedUser(NoRememberedLoggedFirebaseUid);
                return;
            }
            // For a remembered login, stores the encrypted refresh token and points startup
            // restore at this uid.
            PersistRememberUser(firebaseUid, token.RefreshToken);
            SaveLoggedUser(firebaseUid);
        }

        // A remembered session stores the refresh token to restore the user after a restart.
        // This keeps that token up to date when the backend rotates it, so the remember me
        // data never points at a token that has already been revoked.
        void IHandle<RefreshTokenChangedMessage>.Handle(RefreshTokenChangedMessage message)
        {
            // Messages that arrive after disposal, or that lack a uid or a new token, are ignored.
            if (Disposed || string.IsNullOrEmpty(message.FirebaseUid)
                 || string.IsNullOrEmpty(message.RefreshToken))
            {
                return;
            }

            // Only the token currently stored is replaced. With stored "A", previous "A" and new
            // "B", "B" is stored. A stored "C", or no stored token at all, leaves everything
            // unchanged, so rotations for sessions that are not remembered are never persisted.
            var storedToken = DecryptRememberMe(GetRememberMe(message.FirebaseUid));
            if (string.IsNullOrEmpty(storedToken)
                 || storedToken != message.PreviousRefreshToken)
            {
                return;
            }

            if (IsDebugLoggingEnabled)
            {
                Log.Debug("Auth - Rotated refresh token stored for remembered user [FirebaseUid: {FirebaseUid}]",
                    message.FirebaseUid);
            }
            PersistRememberUser(message.FirebaseUid, message.RefreshToken);
        }

        private string GetRememberMe(string firebaseUid)
        {
            return UserSettingsDataHelper.LoadRememberMe(userDao, firebaseUid);
        }

        /// <summary>
        /// Skips the write when the token equals the decrypted stored value. A null or empty token
        /// is always written.
        /// </summary>
        private void PersistRememberUser(string firebaseUid, string refreshToken)
        {
            if (!string.IsNullOrEmpty(refreshToken)
                 && refreshToken == DecryptRememberMe(GetRememberMe(firebaseUid)))
            {
                return;
            }

            UserSettingsDataHelper.SaveRememberMeData(userDao, firebaseUid, EncryptRememberMe(refreshToken));
            // Dropping remember me data also resets the last-logged uid, so the next start does
            // not try to restore a user with no token.
            if (string.IsNullOrEmpty(refreshToken))
            {
                SaveLoggedUser(NoRememberedLoggedFirebaseUid);
            }
        }

        private void SaveLoggedUser(string firebaseUid)
        {
            // The callback returns false when the stored uid already matches and true after
            // changing it, which tells SaveIf whether there is anything to save.
            settingsManager.SaveIf(s =>
            {
                if (s.LoggedUserFirebaseUid == firebaseUid)
                {
                    return false;
                }
                s.LoggedUserFirebaseUid = firebaseUid;
                return true;
            });
        }

        private static string EncryptRememberMe(string token)
        {
            return SimpleCryptor.EncryptAscii(token);
        }

        private static string DecryptRememberMe(string token)
        {
            // Any failure is logged and turned into null, which every caller treats as no stored
            // token.
            try
            {
                return SimpleCryptor.DecryptAscii(token);
            }
            catch (Exception e)
            {
                Log.Error(e, "Auth - {Name} failed with: {Message}", nameof(DecryptRememberMe), e.Message);
            }

            return null;
        }

        private static string ClearString(string value)
        {
            // Removes only line feed characters. Null and empty values pass through unchanged.
            return string.IsNullOrEmpty(value) ? value : value.Replace("\n", "");
        }
    }
}
