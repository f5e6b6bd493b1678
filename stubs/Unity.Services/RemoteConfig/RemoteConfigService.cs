// Stand-in for Unity.Services.RemoteConfig.RemoteConfigService (Unity Remote Config). The
// service is not rebuilt: there is none in this build, so appConfig stays empty (every read gives
// its default) and a fetch fails.
using System;
using System.Threading.Tasks;

namespace Unity.Services.RemoteConfig
{
    public static class RemoteConfigService
    {
        public static IRemoteConfigService Instance { get; } = new NoRemoteConfigService();

        private sealed class NoRemoteConfigService : IRemoteConfigService
        {
            public RuntimeConfig appConfig { get; } = new RuntimeConfig();

            public event Action<ConfigResponse> FetchCompleted
            {
                add { }
                remove { }
            }

            public void SetCustomUserID(string customUserID)
            {
            }

            public Task<RuntimeConfig> FetchConfigsAsync<TUserAttributes, TAppAttributes>(TUserAttributes userAttributes, TAppAttributes appAttributes)
            {
                return Task.FromException<RuntimeConfig>(new InvalidOperationException(
                    "Unity Remote Config is not available in this build."));
            }
        }
    }
}
