namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Provides service browsing functionality for the specific service provider.
    /// </summary>
    public interface INetServiceBrowserEventListener
    {
        /// <summary>
        /// The network service browse calls the method when a service has been discovered.
        /// You should be prepared to handle cases where the actual network interface for the service cannot be resolved at this time.
        /// </summary>
        /// <param name="serviceInfo">represents the instance of the discovered <see cref="INetServiceInfo"/> service to be used to resolve it</param>
        void OnServiceAdded(INetServiceInfo serviceInfo);
        
        /// <summary>
        /// Called when a service has been removed from the network.
        /// </summary>
        /// <param name="serviceInfo">The <see cref="INetServiceInfo"/> instance representing the removed service.</param>
        void OnServiceRemoved(INetServiceInfo serviceInfo);
        
        /// <summary>
        /// Very unlikely that will be supported by all browsers implementation, but it describes the event that an existing service has been updated - e.g., new TXT record.
        /// </summary>
        /// <param name="serviceInfo">represents the updated instance of the service <seealso cref="INetServiceInfo"/></param>
        /// <param name="previousServiceInfo">represents the previous instance of the service  <seealso cref="INetServiceInfo"/></param>
        void OnServiceUpdated(INetServiceInfo serviceInfo, INetServiceInfo previousServiceInfo);
        
        /// <summary>
        /// Called when the browser state has changed.
        /// </summary>
        /// <param name="state">the <see cref="NetServiceBrowserState"/> state value </param>
        void OnBrowsingStateChanged(NetServiceBrowserState state);
    }
}
