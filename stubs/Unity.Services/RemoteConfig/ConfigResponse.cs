// Stand-in for Unity.Services.RemoteConfig.ConfigResponse (Unity Remote Config): what a fetch
// answered.
namespace Unity.Services.RemoteConfig
{
    public struct ConfigResponse
    {
    }
}
