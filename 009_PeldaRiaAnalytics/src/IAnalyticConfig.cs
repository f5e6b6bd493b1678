namespace PeldaRia.Analytics
{
    /// <summary>
    /// Who sends the events and where they go.
    /// </summary>
    public interface IAnalyticConfig
    {
        /// <summary>
        /// The Snowplow collector address.
        /// </summary>
        string SnowplowEndpoint { get; }

        string EventNamespace { get; }

        string AppId { get; }

        string AppCode { get; }

        string AppVersion { get; }

        /// <summary>
        /// This device's id.
        /// </summary>
        string ClientId { get; }
    }
}
