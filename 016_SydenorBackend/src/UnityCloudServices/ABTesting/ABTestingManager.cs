/*
 * Provides A/B testing configuration backed by Unity Remote Config and exposes it as an
 * IRuntimeConfig store. The constructor wraps whatever app config the service currently holds.
 * DataInit signs in through the authentication provider and fetches configs for the given user id.
 * The FetchCompleted handler then swaps in a fresh wrapper, and Dispose detaches that handler.
 */
using NLog;
using PeldaRia.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Unity.Services.RemoteConfig;
using Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig;

namespace Sydenor.Backend.UnityCloudServices.ABTesting
{
    public class ABTestingManager : IRuntimeConfigStoreProvider, IDisposable, IUserDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly string firebaseUid;
        private readonly IUnityServicesAuthenticationProvider authenticationProvider;

        public bool WaitForDataInit => true;

        public IRuntimeConfig Store { get; private set; }

        public ABTestingManager(string firebaseUid, IUnityServicesAuthenticationProvider authenticationProvider)
        {
            this.firebaseUid = firebaseUid;
            this.authenticationProvider = authenticationProvider;

            // Store is non-null from construction on, so readers get the service's current values,
            // or their defaults, before any fetch completes.
            Store = new RuntimeConfigWrapper(RemoteConfigService.Instance.appConfig);
        }

        public async Task DataInit(CancellationToken ct)
        {
            try
            {
                await authenticationProvider.InitAsync();

                // Without a signed-in user the fetch is skipped and Store keeps the wrapper
                // created in the constructor.
                if (authenticationProvider.IsSignedIn == false)
                {
                    Log.Error("User is not signed in, cannot load remote config.");
                    return;
                }

                // The handler is attached before the fetch so the completion that replaces Store
                // is not missed.
                RemoteConfigService.Instance.FetchCompleted += OnFetchCompleted;
                RemoteConfigService.Instance.SetCustomUserID(this.firebaseUid);
                await RemoteConfigService.Instance.FetchConfigsAsync<RemoteConfigUserAttributes, RemoteConfigAppAttributes>(new RemoteConfigUserAttributes(), new RemoteConfigAppAttributes());
                // The level check avoids reading the group value from the config when info logging
                // is off.
                if (Log.IsInfoEnabled)
                {
                    Log.Info("Ab testing GROUP: {Group}", RemoteConfigService.Instance.appConfig.GetString("AB_GROUP_ID"));
                }

                Log.Info("Remote config loaded successfully.");
            }
            catch (TaskCanceledException tce)
            {
                // Every failure is logged and swallowed, so DataInit completes normally and Store
                // keeps its current wrapper unless FetchCompleted already replaced it.
                Log.Warn("Load remote config failed due to task cancellation, cause: {Message}", tce.Message);
            }
            catch (TimeoutException te)
            {
                Log.Warn("Load remote config failed due to timeout, cause: {Message}", te.Message);
            }
            catch (HttpRequestException hre)
            {
                Log.Warn("Load remote config failed due to http request failure, cause: {Message}", hre.Message);
            }
            catch (Exception e)
            {
                Log.Error(e, "Load remote config failed, cause: {Message}", e.Message);
            }
        }

        public void Dispose()
        {
            RemoteConfigService.Instance.FetchCompleted -= OnFetchCompleted;
        }

        private void OnFetchCompleted(ConfigResponse configResponse)
        {
            // Rewraps the service's app config after each completed fetch; the response argument
            // itself is not read.
            Store = new RuntimeConfigWrapper(RemoteConfigService.Instance.appConfig);
        }
    }
}
