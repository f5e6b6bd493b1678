/*
 * Tag with name, slug and icon URL mapped from JSON; nullable annotations allow each one to be
 * absent.
 */
#nullable enable
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Model
{
    public class RouteTagData
    {
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("slug")]
        public string? Slug { get; set; }
        
        [JsonPropertyName("iconUrl")]
        public string? IconUrl { get; set; }
    }
}
