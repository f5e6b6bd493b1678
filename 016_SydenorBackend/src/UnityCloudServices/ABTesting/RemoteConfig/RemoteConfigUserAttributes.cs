namespace Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig
{
    /// <summary>
    /// Empty on purpose: it is sent with the fetch only because FetchConfigsAsync needs a user
    /// attribute type.
    /// </summary>
    public class RemoteConfigUserAttributes
    {
        // we're not using any user attributes for now
    }
}
