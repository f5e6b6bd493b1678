/*
 * Named group of tags with a slug, mapped from JSON; every field, including the tag array, may be
 * null.
 */
#nullable enable
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Model
{
    public class RouteTagGroupData
    {
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("slug")]
        public string? Slug { get; set; }

        [JsonPropertyName("tags")]
        public RouteTagData[]? Tags { get; set; }
    }
}
