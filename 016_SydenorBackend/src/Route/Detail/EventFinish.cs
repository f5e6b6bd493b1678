/*
 * Holds a finish point's name and distance in meters from JSON; the lap flag uses its own property
 * name.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Detail
{
    public class EventFinish
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("distanceMeters")]
        public double DistanceMeters { get; set; }
        public bool IsLapFinish { get; set; }
    }
}
