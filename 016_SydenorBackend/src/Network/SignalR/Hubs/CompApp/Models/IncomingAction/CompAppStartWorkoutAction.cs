/*
 * Payload for startWorkout: the shared start fields plus an integer from "routeId".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppStartWorkoutAction : CompAppStartTrainingAction
    {
        [JsonPropertyName("routeId")]
        public int RouteId { get; set; }
    }
}
