/*
 * Deserializes the parts catalogue: the asset bundle bucket URL plus a list of part details that
 * starts empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AllAvatarPartsData
    {
        [JsonPropertyName("assetBundlesBucketUrl")]
        public string BucketUrl { get; set; }
        
        [JsonPropertyName("parts")]
        public List<PartDetailData> Parts { get; set; } = new List<PartDetailData>();
    }
}
