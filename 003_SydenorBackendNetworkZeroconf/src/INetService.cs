using System;
using System.Net;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Represent an instance of networked application that has completed the bonjour service <see cref="INetService"/> procedure, 
    /// including obtaining its IP address and port, making it accessible.
    /// </summary>
    public interface INetService : IEquatable<INetService>
    {
        /// <summary>
        /// Gets the service information, including the service name, type, domain, and TXT record.
        /// </summary>
        INetServiceInfo Info { get; }
        
        /// <summary>
        /// Gets the endpoint port number to be used depending on the named service.
        /// </summary>
        int Port { get; }
        
        /// <summary>
        /// Gets IP address associated with the service.
        /// Can be <c>null</c> if not resolved or failed to resolve.
        /// </summary>
        IPAddress IpAddress { get; }
    }
}
