/*
 * Payload for the setTargetValue action: a single float from "value".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppSetTargetValueAction
    {
        [JsonPropertyName("value")]
        public float Value { get; set; }
    }
}
