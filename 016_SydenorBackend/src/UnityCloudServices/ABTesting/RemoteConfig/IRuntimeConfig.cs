namespace Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig
{
    /// <summary>
    /// Typed reads of remote settings; a missing key gives the default passed in.
    /// </summary>
    public interface IRuntimeConfig
    {
        int GetInt(string key, int defaultValue = 0);

        float GetFloat(string key, float defaultValue = 0);

        bool GetBool(string key, bool defaultValue = false);

        string GetString(string key, string defaultValue = "");
    }
}
