/*
 * Signs the user into Unity Authentication with an OpenID Connect token from the app's OAuth token
 * provider. Initialization starts once in the constructor, and its task is shared by every
 * InitAsync caller, so sign-in runs a single retry sequence however many callers wait. Each
 * attempt initializes Unity Services if needed, signs out any existing session, then signs in.
 * Dispose signs out again.
 */
using NLog;
using PeldaRia.Logging;
using System;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using Sydenor.Backend.Auth.AuthService;
using System.Threading;

namespace Sydenor.Backend.UnityCloudServices
{
    public class UnityServicesAuthenticationManager : IDisposable, IUnityServicesAuthenticationProvider
    {
        private const int MaxRetryAttempts = 3;
        private const int DelayMsBetweenRetries = 1000;

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IOAuthTokenProvider tokenProvider;

        private readonly Task<bool> initTask;

        public bool IsSignedIn => AuthenticationService.Instance.IsSignedIn;

        public UnityServicesAuthenticationManager(IOAuthTokenProvider tokenProvider)
        {
            this.tokenProvider = tokenProvider;

            // Starting the task here means the synchronous part of the first attempt runs inside
            // the constructor, up to its first await.
            initTask = InitInternalWithRetryAsync();
        }

        public async Task<bool> InitAsync()
        {
            // Awaiting an already completed task returns its stored result, so later calls get the
            // same true or false without retrying.
            return await initTask;
        }

        private async Task<bool> InitInternalWithRetryAsync()
        {
            // try initialize without retry
            if (await InitInternalAsync())
            {
                return true;
            }

            // retry initialization
            for (var i = 0; i < MaxRetryAttempts; i++)
            {
                Log.Warn("Retrying Unity Cloud Services initialization, attempt {Attempt}/{MaxRetryAttempts}", i + 1, MaxRetryAttempts);

                await Task.Delay(DelayMsBetweenRetries);

                if (await InitInternalAsync())
                {
                    return true;
                }
            }

            // too much retries
            Log.Error("Failed to initialize Unity Cloud Services after {TotalAttempts} attempts", MaxRetryAttempts + 1);
            return false;
        }

        private async Task<bool> InitInternalAsync()
        {
            try
            {
                // Services are initialized only once; later attempts go straight to sign-out and
                // sign-in.
                if (UnityServices.State != ServicesInitializationState.Initialized)
                {
                    var initOptions = new InitializationOptions();
                    initOptions.SetEnvironmentName(UnityServicesConsts.EnvironmentName);

                    await UnityServices.InitializeAsync(initOptions);
                }

                // Any earlier session is cleared first, so the new sign-in uses the token fetched
                // below.
                TrySignOutUser();

                var token = await tokenProvider.GetAccessTokenAsync(CancellationToken.None);
                await AuthenticationService.Instance.SignInWithOpenIdConnectAsync(UnityServicesConsts.OIDC, token);

                Log.Info("Unity Cloud Services User: {UserID}", AuthenticationService.Instance.PlayerId);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to initialize Unity Cloud Services: {Message}", e.Message);
                // Exceptions become false so the retry loop can decide whether to try again.
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            TrySignOutUser();
        }

        private void TrySignOutUser()
        {
            if (IsSignedIn == false)
            {
                return;
            }
            Log.Info("Signing out user: {UserID}", AuthenticationService.Instance.PlayerId);
            AuthenticationService.Instance.SignOut(clearCredentials: false); // keep credentials
            AuthenticationService.Instance.ClearSessionToken(); // always call clear local session token after sign out
        }
    }
}
