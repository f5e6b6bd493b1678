/*
 * A JSON model listing category types from "categoryTypes"; the array stays null when the field is
 * absent.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarCategoryTypesData
    {
        [JsonPropertyName("categoryTypes")]
        public AvatarCategoryTypeData[] Types { get; set; }
    }
}
