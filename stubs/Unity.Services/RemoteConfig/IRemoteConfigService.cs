// Stand-in for the Unity Remote Config service interface (Unity Remote Config).
using System;
using System.Threading.Tasks;

namespace Unity.Services.RemoteConfig
{
    public interface IRemoteConfigService
    {
        RuntimeConfig appConfig { get; }

        event Action<ConfigResponse> FetchCompleted;

        void SetCustomUserID(string customUserID);

        Task<RuntimeConfig> FetchConfigsAsync<TUserAttributes, TAppAttributes>(TUserAttributes userAttributes, TAppAttributes appAttributes);
    }
}
