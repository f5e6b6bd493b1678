using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// Writes a Guid in the hyphenated "D" form; reads any form Guid.TryParse takes, and an empty or
    /// missing string as Guid.Empty.
    /// </summary>
    public class GuidConverter : JsonConverter<Guid>
    {
        public override bool HandleNull => true;

        public override Guid Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return Guid.Empty;
            }

            var text = reader.GetString();
            if (string.IsNullOrEmpty(text))
            {
                return Guid.Empty;
            }

            if (Guid.TryParse(text, out var guid))
            {
                return guid;
            }

            throw new JsonException($"'{text}' is not a Guid.");
        }

        public override void Write(Utf8JsonWriter writer, Guid value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString("D"));
        }
    }
}
