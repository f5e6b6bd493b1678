/*
 * A JSON model of one category type, reading its identifier from the "slug" field and its display
 * text from "title".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarCategoryTypeData
    {
        /// <summary>Id of the category
        /// </summary>
        [JsonPropertyName("slug")]
        public string Id { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }
    }
}
