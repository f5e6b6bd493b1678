using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson
{
    /// <summary>
    /// Holds the options shared by every JsonUtils call. The shared instance is thread-safe only while
    /// nobody modifies it, so callers that need other settings work on a copy.
    /// </summary>
    public static class JsonOptionsProvider
    {
        /// <summary>
        /// camelCase names on write, names matched in any case on read, and public fields included
        /// alongside properties, since many data classes carry plain fields.
        /// </summary>
        public static JsonSerializerOptions Default { get; } = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            // Values read into object come back as JsonNode, which readers of loose JSON (translations) test for.
            UnknownTypeHandling = JsonUnknownTypeHandling.JsonNode
        };

        public static JsonSerializerOptions GetMutableCopy()
        {
            return new JsonSerializerOptions(Default);
        }
    }
}
