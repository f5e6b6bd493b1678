/*
 * Holds the AR file URL and its integer version, mapped from camelCase JSON properties.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Detail
{
    public class RouteArPropertiesData
    {
        [JsonPropertyName("arFileUrl")]
        public string ArFileUrl { get; set; }

        [JsonPropertyName("arVersion")]
        public int ArVersion { get; set; }
    }
}
