/*
 * A JSON model of a user's avatar: a preset id and its list of parts. The constructor starts the
 * list empty, so parts can be added straight away.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Avatar.Model
{
    public class UserAvatarSetup
    {
        public UserAvatarSetup()
        {
            Parts = new List<AvatarPart>();
        }

        [JsonPropertyName("presetId")]
        public string PresetId { get; set; }

        [JsonPropertyName("parts")]
        public List<AvatarPart> Parts { get; set; }
    }
}
