namespace Sydenor.Backend.UnityCloudServices.ABTesting.RemoteConfig
{
    /// <summary>
    /// Empty on purpose: it is sent with the fetch only because FetchConfigsAsync needs an app
    /// attribute type.
    /// </summary>
    public class RemoteConfigAppAttributes
    {
        // we're not using any app attributes for now
    }
}
