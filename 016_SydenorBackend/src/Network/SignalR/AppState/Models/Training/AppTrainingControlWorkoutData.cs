using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Training
{
    /// <summary>
    /// Defines workout state data for training.
    /// </summary>
    public class AppTrainingControlWorkoutData : AppTrainingData
    {
        /// <summary>
        /// Defines targetValue in workout
        /// By default value means watts but it depends on Setting.resistanceControlMode
        /// </summary>
        [JsonPropertyName("targetValue")]
        public double TargetValue { get; set; }
    }
}
