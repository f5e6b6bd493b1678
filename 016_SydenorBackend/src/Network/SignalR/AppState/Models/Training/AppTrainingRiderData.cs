using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Training
{
    /// <summary>
    /// A rider near the main rider, shown on the companion app's map.
    /// </summary>
    public class AppTrainingRiderData
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("gpsPosition")]
        public GpsPositionData GpsPosition { get; set; }

        /// <summary>
        /// Distance along the route, in meters.
        /// </summary>
        [JsonPropertyName("mapDistance")]
        public double MapDistance { get; set; }
    }
}
