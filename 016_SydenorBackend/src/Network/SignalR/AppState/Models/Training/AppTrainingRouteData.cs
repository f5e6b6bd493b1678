/*
 * A training update for route rides, adding elevation figures and the riders on the route.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Training
{
    /// <summary>
    /// Defines route state data for training.
    /// </summary>
    public class AppTrainingRouteData : AppTrainingData
    {
        [JsonPropertyName("elevationGain")]
        public double ElevationGain { get; set; }
        
        /// <summary>
        /// Nullable, so it is written as JSON null whenever no value has been set.
        /// </summary>
        [JsonPropertyName("elevationToClimb")]
        public double? ElevationToClimb { get; set; }
        
        [JsonPropertyName("riders")]
        public List<AppTrainingRiderData> Riders { get; set; }
    }
}
