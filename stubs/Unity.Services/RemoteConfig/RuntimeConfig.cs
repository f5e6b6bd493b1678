// Stand-in for Unity.Services.RemoteConfig.RuntimeConfig (Unity Remote Config): the settings a
// fetch delivered, read by key. No fetch delivers any in this build (see RemoteConfigService), so
// every read gives the default passed in.
namespace Unity.Services.RemoteConfig
{
    public class RuntimeConfig
    {
        public int GetInt(string key, int defaultValue = 0) => defaultValue;

        public float GetFloat(string key, float defaultValue = 0) => defaultValue;

        public bool GetBool(string key, bool defaultValue = false) => defaultValue;

        public string GetString(string key, string defaultValue = "") => defaultValue;
    }
}
