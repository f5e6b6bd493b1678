using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Represents a "named service" discovered via Bonjour that matches a specific service type.
    /// Contains the service name, type, domain, and a dictionary of TXT records. 
    ///
    /// <strong>TXT Record Key Conventions:</strong><br/>
    /// Each key-value pair in the TXT record is on a separate line with the format <c>key=value</c>.
    /// Keys are case-insensitive and should be in lowercase for consistency. There are defined keys
    /// that should be used for consistency across the Sydenor ecosystem:
    /// 
    /// <list type="bullet">
    /// <item><description><c>mac-address</c> - Device MAC address (e.g., "aa-bb-cc-dd-ee-ff")</description></item>
    /// <item><description><c>serial-number</c> - Device serial number or unique identifier</description></item>
    /// <item><description><c>ble-service-uuids</c> - Bluetooth service UUIDs supported by the device</description></item>
    /// <item><description><c>manufacturer-data</c> - Manufacturer-specific data and advertisements</description></item>
    /// </list>
    /// 
    /// Other services can add and define additional custom keys as needed for their specific use cases,
    /// but should document these in their own specifications to avoid conflicts.
    /// </summary>
    public interface INetServiceInfo : IEquatable<INetServiceInfo>
    {
        /// <summary>
        /// Gets the name of the named network service.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Gets the service type (e.g., "_deviceinfo._tcp").
        /// </summary>
        string ServiceType { get; }
        
        /// <summary>
        /// Gets the network domain the service is found in. On Apple/declawed platform the default domain returned is ".", and on android domain will be local.
        /// </summary>
        string Domain { get; }
        
        /// <summary>
        /// Gets the TXT record of the service as a dictionary of key-value pairs.
        /// </summary>
        Dictionary<string, string> TxtRecord { get; }
    }
    
}
