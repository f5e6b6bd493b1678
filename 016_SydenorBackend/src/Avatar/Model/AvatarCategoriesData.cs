/*
 * A JSON model of the categories array; the array has no default and stays null when absent.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarCategoriesData
    {
        [JsonPropertyName("categories")]
        public AvatarCategoryData[] Categories { get; set; }
    }
}
