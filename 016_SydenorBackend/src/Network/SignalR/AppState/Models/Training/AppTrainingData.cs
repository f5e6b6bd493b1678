/*
 * The base model of a training stats update, holding a GPS position, the distances, the elapsed
 * time and the sensor readings; route and workout variants extend it.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Training
{
    /// <summary>
    /// Describes stats for route.
    /// </summary>
    public class AppTrainingData
    {
        
        [JsonPropertyName("gpsPosition")]
        public GpsPositionData GpsPosition { get; set; }
        
        [JsonPropertyName("travelledDistance")]
        public double TravelledDistance { get; set; }
        
        [JsonPropertyName("mapDistance")]
        public double MapDistance { get; set; }
        
        [JsonPropertyName("elapsedTime")]
        public double ElapsedTime { get; set; }

        /// <summary>
        /// Maps a sensor name to its reading; it has no initializer, so it is null until it is
        /// assigned.
        /// </summary>
        [JsonPropertyName("sensors")]
        public Dictionary<string, double> Sensors { get; set; }
    }
}
