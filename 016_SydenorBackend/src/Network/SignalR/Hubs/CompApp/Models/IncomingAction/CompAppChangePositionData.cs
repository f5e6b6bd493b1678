/*
 * Payload for the changePosition action: a single double read from the JSON field "distance".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppChangePositionData
    {
        [JsonPropertyName("distance")]
        public double Distance { get; set; }
    }
}
