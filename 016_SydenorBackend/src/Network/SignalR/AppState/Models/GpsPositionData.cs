/*
 * A GPS position given as longitude and latitude in double precision.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    /// <summary>
    /// Describes Gps Mouse coordinates.
    /// </summary>
    public class GpsPositionData
    {
        [JsonPropertyName("longitude")]
        public double Longitude { get; set; }
        
        [JsonPropertyName("latitude")]
        public double Latitude { get; set; }
    }
}
