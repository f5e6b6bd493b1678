/*
 * Payload for startEvent: the shared start fields plus a string read from "password".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppStartEventAction : CompAppStartTrainingAction
    {
        [JsonPropertyName("password")]
        public string Password { get; set; }
    }
}
