// Stand-in for Unity.Services.Core.Environments.EnvironmentsOptionsExtensions (Unity Gaming
// Services core): names the cloud environment the services use.
namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions options, string environmentName)
        {
            options.Values["com.unity.services.core.environment-name"] = environmentName;
            return options;
        }
    }
}
