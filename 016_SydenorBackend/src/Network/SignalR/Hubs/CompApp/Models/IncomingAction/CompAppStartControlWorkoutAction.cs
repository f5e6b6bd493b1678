/*
 * Payload for startControlWorkout. It inherits recommId and itemId from CompAppStartTrainingAction
 * and adds a ControlWorkoutType from "type" and a double from "targetValue".
 */
using System.Text.Json.Serialization;
using Sydenor.Backend.Workout.ControlWorkout;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppStartControlWorkoutAction : CompAppStartTrainingAction
    {
        [JsonPropertyName("type")]
        public ControlWorkoutType Type { get; set; }

        [JsonPropertyName("targetValue")]
        public double TargetValue { get; set; }
    }
}
