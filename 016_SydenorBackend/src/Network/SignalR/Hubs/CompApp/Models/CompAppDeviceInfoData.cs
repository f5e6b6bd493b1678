/*
 * Device info holding a version, a device name and a protocol number, each bound to a camelCase
 * JSON name through JsonPropertyName.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models
{
    public class CompAppDeviceInfoData
    {
        [JsonPropertyName("version")]
        public string Version { get; set; }

        [JsonPropertyName("deviceName")]
        public string DeviceName { get; set; }

        [JsonPropertyName("protocol")]
        public int Protocol { get; set; }
    }
}
