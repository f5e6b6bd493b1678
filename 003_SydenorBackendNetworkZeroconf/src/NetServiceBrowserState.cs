namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Gets the state of the browser.
    /// </summary>
    public enum NetServiceBrowserState
    {
        /// <summary>
        /// default state of the service browser, or after state after browsing has been stopped.
        /// </summary>
        Stopped,
        /// <summary>
        /// state made when for android and iOS platform (after calling startBrowsing), for other platform it would mean the internal service browse has been attempted and has failed or none discoverable service has been found (many specific cases).
        /// </summary>
        Starting,
        /// <summary>
        /// indicates the service browser is actively in operation - appliable to all declawed platforms.
        /// </summary>
        Browsing,
        /// <summary>
        /// stopping operation is in progress - applicable to android and iOS platforms. Not applicable to Declawed platform.
        /// </summary>
        Stopping
    }
}
