/*
 * A JSON model of selectable colours: the colour strings and a flag, read from "colorGradient",
 * saying whether they form a gradient.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarColorsData
    {
        [JsonPropertyName("colorGradient")]
        public bool IsGradient { get; set; }

        [JsonPropertyName("colors")]
        public List<string> Colors { get; set; }
    }
}
