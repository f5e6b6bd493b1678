/*
 * Payload for the pacePartnerAdjust action: an integer from "id" and a float from the JSON field
 * "wkg".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppPacePartnerAdjustAction
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("wkg")]
        public float Wkg { get; set; }
    }
}
