/*
 * Adapts a Unity Remote Config RuntimeConfig to the IRuntimeConfig interface by forwarding each
 * typed getter along with its default value. When callers pass no default, it is 0, false or the
 * empty string. The wrapped instance is fixed at construction, so reading a newer config needs a
 * new wrapper.
 */
using Unity.Services.RemoteConfig;

namespace Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig
{
    /// <summary>
    /// Unity RemoteConfigService.Instance.appConfig does not support null and empty check without defaultValue so logic was moved here
    /// </summary>
    public class RuntimeConfigWrapper : IRuntimeConfig
    {
        private readonly RuntimeConfig runtimeConfig;

        public RuntimeConfigWrapper(RuntimeConfig runtimeConfig)
        {
            this.runtimeConfig = runtimeConfig;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return runtimeConfig.GetInt(key, defaultValue);
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            return runtimeConfig.GetFloat(key, defaultValue);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return runtimeConfig.GetBool(key, defaultValue);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return runtimeConfig.GetString(key, defaultValue);
        }
    }
}
