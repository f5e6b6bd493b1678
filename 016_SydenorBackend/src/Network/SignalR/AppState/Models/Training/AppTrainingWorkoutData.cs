using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Training
{
    /// <summary>
    /// Defines workout state data for training.
    /// </summary>
    public class AppTrainingWorkoutData : AppTrainingData
    {
        /// <summary>
        /// Defines remaining time (in seconds) to the end of workout.
        /// </summary>
        [JsonPropertyName("remainingTime")]
        public double RemainingTime { get; set; }
    }
}
