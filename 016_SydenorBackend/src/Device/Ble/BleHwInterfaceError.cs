/*
 * Holds an error from the BLE hardware layer as an optional code, an optional domain and a
 * description. It is built from the plugin's pipe-delimited text and formatted for logs.
 */
using Sydenor.Backend.Device.Ble.HwInterface.Win;

namespace Sydenor.Backend.Device.Ble
{
    public class BleHwInterfaceError
    {
        public int? Code { get; }

        public string Domain { get; }

        public string Description { get; }

        public BleHwInterfaceError(int? code, string domain, string description)
        {
            Code = code;
            Domain = domain;
            Description = description;
        }

        public BleHwInterfaceError(string description)
            : this(null, null, description)
        {
        }

        public override string ToString()
        {
            // For this domain the code is rendered through the Error2String extension. Otherwise,
            // code and domain are printed only when both are set.
            if (Code != null && Domain == "WclBleGattClientErrorDomain")
            {
                return "BleHWPluginError:\n" + Code.Value.Error2String() + "\n-Description: " + Description;
            }

            if (Code != null && Domain != null)
            {
                return $"BleHWPluginError:\n-Domain: {Domain}\n-Code: {Code}\n-Description: {Description}";
            }

            return "BleHWPluginError:-Description: " + Description;
        }

        public static BleHwInterfaceError ParseFromString(string message)
        {
            // The split yields at most three parts, so any further '|' stays inside the
            // description; for example, "Dom|5|text|more" gives Domain "Dom", Code 5 and
            // Description "text|more". Empty parts are dropped, which shifts the remaining parts
            // left.
            var components = message?.Split(new[] {'|'}, 3, System.StringSplitOptions.RemoveEmptyEntries);

            if (components == null || components.Length == 0)
            {
                return null;
            }

            // Without exactly three parts and an integer middle part, the whole raw message
            // becomes the description, with no code or domain. Null or empty input returns null.
            if (components.Length == 3 && int.TryParse(components[1], out var errorCode))
            {
                return new BleHwInterfaceError(errorCode, components[0], components[2]);
            }

            return new BleHwInterfaceError(message);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Because Code is nullable, a null code hashes to 0 here instead of throwing.
                var hashCode = Code.GetHashCode();
                hashCode = (hashCode * 397) ^ (Domain != null ? Domain.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
