using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    /// <summary>
    /// A single avatar category. Its Id is read from the JSON "slug" field, not from an "id" field.
    /// </summary>
    public class AvatarCategoryData
    {
        /// <summary>Id of the category
        /// 
        /// </summary>
        [JsonPropertyName("slug")]
        public string Id { get; set; }

        /// <summary>
        /// Id of the Category Type
        /// </summary>
        [JsonPropertyName("categoryType")]
        public string CategoryType { get; set; }

        /// <summary>
        /// Title of hte category
        /// </summary>
        [JsonPropertyName("title")]
        public string Title { get; set; }
    }
}
