/*
 * Handshake payload with the same three values as CompAppDeviceInfoData (version, protocol and
 * device name) under the same JSON names, kept in a separate type.
 */
using System.Text.Json.Serialization;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models
{
    public class CompAppHandshakeData
    {
        [JsonPropertyName("version")]
        public string Version { get; set; }
        
        [JsonPropertyName("protocol")]
        public int Protocol { get; set; }

        [JsonPropertyName("deviceName")]
        public string DeviceName { get; set; }
    }
}
