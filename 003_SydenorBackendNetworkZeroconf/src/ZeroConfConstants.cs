namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Defines standard key names for Bonjour TXT records in the Sydenor ecosystem.
    /// These constants ensure consistency when browsers and trainers auto-discover services
    /// using TXT record information.
    /// </summary>
    public static class ZeroConfConstants
    {
        /// <summary>
        /// TXT record key for the device MAC address.
        /// Format: "mac-address=aa-bb-cc-dd-ee-ff" (hyphen-separated hexadecimal)
        /// </summary>
        public const string MacAddressKey = "mac-address";
        
        /// <summary>
        /// TXT record key for the device serial number or unique identifier.
        /// Format: "serial-number=device-serial-string"
        /// </summary>
        public const string SerialNumberKey = "serial-number";
        
        /// <summary>
        /// TXT record key for Bluetooth service UUIDs supported by the device.
        /// Format: "ble-service-uuids=aa-bb-cc-dd,ee-ff-aa-bc" (comma-separated UUIDs)
        /// </summary>
        public const string ServiceUuidsKey = "ble-service-uuids";
        
        /// <summary>
        /// TXT record key for manufacturer-specific data and advertisements.
        /// Format: "manufacturer-data=base64-encoded-data" (base64 encoded bytes)
        /// </summary>
        public const string ManufacturerDataKey = "manufacturer-data";
    }
}
