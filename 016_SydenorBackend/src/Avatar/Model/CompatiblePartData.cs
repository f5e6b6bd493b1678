/*
 * A JSON model naming a compatible part by "partId" and flagging whether it is the default choice.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class CompatiblePartData
    {
        [JsonPropertyName("partId")]
        public string Id { get; set; }
        [JsonPropertyName("isDefault")]
        public bool IsDefault { get; set; }
    }
}
