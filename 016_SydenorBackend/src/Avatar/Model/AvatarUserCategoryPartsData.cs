/*
 * A JSON model of a category's part ids, filled by AvatarCategoryPartsCacheItemProvider through
 * ToAvatarUserCategoryPartsData. The list starts empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarUserCategoryPartsData
    {
        
        [JsonPropertyName("parts")]
        public List<string> Parts { get; set; } = new List<string>();
    }
}
