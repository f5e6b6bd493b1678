/*
 * A JSON model of an avatar preset: its default parts, colour options, the categories that accept
 * colour, an optional price, and whether it is the default for its gender.
 * UserAvatarSetupBuilder.WithPreset takes its Id and deep-copies its Parts into a setup.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarPresetData : IAvatarSetupListData
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("title")]
        public string Title { get; set; }
        [JsonPropertyName("description")]
        public string Description { get; set; }
        [JsonPropertyName("iconUrl")]
        public string IconUrl { get; set; }
        [JsonPropertyName("gender")]
        public string Gender { get; set; } // Code
        
        [JsonPropertyName("defaultForGender")] 
        public bool DefaultForGender { get; set; }
        
        [JsonPropertyName("availableColors")]
        public AvatarColorsData AvailableColors { get; set; }

        /// <summary>
        /// Both lists start empty, so a payload without these fields yields empty lists rather than
        /// null.
        /// </summary>
        [JsonPropertyName("colorableCategories")] 
        public List<string> ColorableCategories { get; set; } = new List<string>();
        
        [JsonPropertyName("parts")]
        public List<AvatarPart> Parts { get; set; }= new List<AvatarPart>();

        /// <summary>
        /// Null means no price is set, which is different from a price of 0.
        /// </summary>
        [JsonPropertyName("price")]
        public int? Price { get; set; }

        /// <summary>
        /// Has no JSON name attribute, unlike the other properties, so it is serialised under its
        /// own property name.
        /// </summary>
        public bool Owned { get; set; }
    }
}
