using Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig;

namespace Sydenor.Backend.UnityCloudServices.ABTesting
{
    /// <summary>
    /// Holds the remote settings the user's A/B-test group gets.
    /// </summary>
    public interface IRuntimeConfigStoreProvider
    {
        IRuntimeConfig Store { get; }
    }
}
