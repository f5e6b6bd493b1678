using System.Threading.Tasks;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Provides network services browsing functionality, enabling the discovery, resolution of named services using Bonjour/mDNS protocol.
    /// </summary>
    public interface INetServiceBrowser
    {
        /// <summary>
        /// Performs service discovery operations, informing the <see cref="INetServiceBrowserEventListener"/> instance of significant events.
        /// It is discovering all named services of a specified service type. For iOS and Android platforms, the browser will discover services from all network interfaces and address families, including IPv4, IPv6, and link-local addresses.
        /// </summary>
        /// <param name="serviceType">Must use standard mDNS/DNS-SD naming (e.g., "_deviceinfo._tcp"). The service type identifies the kind of service you're looking for. It must always begin with an underscore character.</param>
        /// <param name="domain">The string representing the domain to search for services, the Application should be providing the <c>local.</c> as the default domain.</param>
        /// <param name="listener"><seealso cref="INetServiceBrowserEventListener"/> provide listener instance that will be receiving Service Browser life cycle and discovery events </param>
        /// <exception cref="System.ArgumentException">thrown if service type is null or empty or name or domain is not provided</exception>
        /// <exception cref="System.ArgumentNullException">thrown if <paramref name="listener"/> is not provided as a valid instance</exception>
        /// <exception cref="System.InvalidOperationException">thrown if failed to start browsing, and a state change should be observed</exception>
        void StartBrowsing(string serviceType, string domain, INetServiceBrowserEventListener listener);
        
        /// <summary>
        /// Stops service discovery operation.
        /// </summary>
        void StopBrowsing();
        
        /// <summary>
        /// Resolves a service asynchronously using the provided service information.
        /// </summary>
        /// <param name="serviceInfo">Identity of the service to be resolved. Usually obtained from the <c>OnServiceAdded</c> event of the browser listener.</param>
        /// <exception cref="System.ArgumentNullException">thrown if serviceInfo is null</exception>
        /// <exception cref="System.AggregateException">thrown if the service resolution fails, the exception will contain the inner exception with details</exception>
        Task<INetService> ResolveService(INetServiceInfo serviceInfo);
        
        /// <summary>
        /// Describes the state of the browser for the current platform.
        /// </summary>
        NetServiceBrowserState State { get; }
    }
}
