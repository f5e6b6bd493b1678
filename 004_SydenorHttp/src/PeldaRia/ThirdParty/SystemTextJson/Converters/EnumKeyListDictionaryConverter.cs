/*
 * Reads and writes a map from enum members to value lists as one JSON object, keyed by the names
 * EnumWireNames gives. The lists go through the serializer with the same options.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// A dictionary of enum keys to value lists as a JSON object: each key is the member's wire name,
    /// each value an array.
    /// </summary>
    public class EnumKeyListDictionaryConverter<TEnum, TValue>
        : JsonConverter<IReadOnlyDictionary<TEnum, IReadOnlyList<TValue>>> where TEnum : struct, Enum
    {
        public override IReadOnlyDictionary<TEnum, IReadOnlyList<TValue>> Read(ref Utf8JsonReader reader,
            Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException($"Unexpected token {reader.TokenType} when reading a {typeof(TEnum).Name} dictionary.");
            }

            var result = new Dictionary<TEnum, IReadOnlyList<TValue>>();
            // Each pass starts on a property name. Reading the list leaves the reader on the
            // list's last token, so the next Read lands on the next name or on the end of the
            // object.
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                // Names match in any case, as either wire or member names, and an unknown name
                // throws JsonException. A repeated key replaces the earlier list.
                var key = EnumWireNames<TEnum>.FromName(reader.GetString());
                reader.Read();
                result[key] = JsonSerializer.Deserialize<List<TValue>>(ref reader, options);
            }

            return result;
        }

        public override void Write(Utf8JsonWriter writer, IReadOnlyDictionary<TEnum, IReadOnlyList<TValue>> value,
            JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            foreach (var pair in value)
            {
                writer.WritePropertyName(EnumWireNames<TEnum>.ToName(pair.Key));
                JsonSerializer.Serialize(writer, pair.Value, options);
            }

            writer.WriteEndObject();
        }
    }
}
