/*
 * A JSON model of one gender entry, keeping an "id" and a separate "slug" alongside the title and
 * the icon URL.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarGenderData 
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("slug")]
        public string Slug { get; set; }
        [JsonPropertyName("title")]
        public string Title { get; set; }
        [JsonPropertyName("iconUrl")]
        public string IconUrl { get; set; }
    }
}
