/*
 * JSON-mapped badge template with high- and low-resolution image URLs and a text color, read from
 * snake_case keys.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Career
{
    public class TemplateBadgeData
    {
        [JsonPropertyName("high_res")] public string HighResolutionUrl { get; set; }
        [JsonPropertyName("low_res")] public string LowResolutionUrl { get; set; }
        [JsonPropertyName("text_color")] public string TextColor { get; set; }
    }
}
