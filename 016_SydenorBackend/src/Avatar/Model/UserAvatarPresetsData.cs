/*
 * A JSON model listing preset entries as strings under "presets"; the list starts empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class UserAvatarPresetsData 
    {
        [JsonPropertyName("presets")]
        public List<string> Presets { get; set; } = new List<string>();
    }
}
