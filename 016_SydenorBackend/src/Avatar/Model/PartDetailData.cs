/*
 * A JSON model of a part's full detail: catalogue texts and images, an optional price, colour
 * options, physical properties and maps of related parts. Many of its fields share names with
 * AvatarPartItem.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class PartDetailData 
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        
        [JsonPropertyName("category")]
        public string Category { get; set; }
        
        [JsonPropertyName("subcategory")]
        public string Subcategory { get; set; }
        
        [JsonPropertyName("physicalProperties")]
        public PhysicalPropertiesData PhysicalProperties { get; set; }

        /// <summary>
        /// Null means no price is set, which is different from a price of 0.
        /// </summary>
        [JsonPropertyName("price")]
        public int? Price { get; set; }
        
        [JsonPropertyName("promoImageUrl")]
        public string PromoImageUrl { get; set; }
        [JsonPropertyName("previewImageUrl")]
        public string PreviewImageUrl { get; set; }
        [JsonPropertyName("title")]
        public string Title { get; set; }
        [JsonPropertyName("description")]
        public string Description { get; set; }
        [JsonPropertyName("gender")]
        public string Gender { get; set; }
        /// <summary>
        /// The JSON "slug" field is read into PartAssetId, not into a property named Slug.
        /// </summary>
        [JsonPropertyName("slug")]
        public string PartAssetId { get; set; }
        [JsonPropertyName("availableColors")]
        public AvatarColorsData AvailableColors { get; set; }

        /// <summary>
        /// The three string-keyed maps start empty, so a missing field yields an empty dictionary
        /// rather than null.
        /// </summary>
        [JsonPropertyName("defaultChildParts")]
        public Dictionary<string, string> DefaultChildParts { get; set; } = new Dictionary<string, string>();

        [JsonPropertyName("compatibleParentParts")]
        public Dictionary<string, string[]> CompatibleParentParts { get; set; } = new Dictionary<string, string[]>();

        [JsonPropertyName("genderRelatedPartIds")]
        public Dictionary<string, string> GenderRelatedParts { get; set; } = new Dictionary<string, string>();
    }
}
