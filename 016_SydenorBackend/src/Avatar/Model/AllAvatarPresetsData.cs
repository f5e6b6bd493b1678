/*
 * A JSON model that wraps the preset list under "presets". The list starts empty, so a payload
 * without that field yields an empty list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AllAvatarPresetsData
    {
        [JsonPropertyName("presets")]
        public List<AvatarPresetData> Presets { get; set; } = new List<AvatarPresetData>();
    }
}
