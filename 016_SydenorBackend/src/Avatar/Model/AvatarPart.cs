/*
 * A JSON model of one part chosen for an avatar. Category acts as the slot key in
 * UserAvatarSetupBuilder.WithChangedPart, which replaces parts by category.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarPart
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        
        [JsonPropertyName("category")]
        public string Category { get; set; }
        
        [JsonPropertyName("color")]
        public string Color { get; set; }

        [JsonPropertyName("locked")]
        public bool Locked { get; set; }
    }
}
