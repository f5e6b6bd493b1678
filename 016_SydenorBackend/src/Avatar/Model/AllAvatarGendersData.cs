/*
 * Deserializes the JSON "genders" array into a list that starts empty rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AllAvatarGendersData
    {
        [JsonPropertyName("genders")]
        public List<AvatarGenderData> Genders { get; set; } = new List<AvatarGenderData>();
    }
}
