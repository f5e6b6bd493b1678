/*
 * Modes are serialized through CamelCaseEnumConverter instead of System.Text.Json's default
 * numbers.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Workout.ControlWorkout {
    
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum ControlWorkoutType
    {
        Power,
        Slope,
    }
}
