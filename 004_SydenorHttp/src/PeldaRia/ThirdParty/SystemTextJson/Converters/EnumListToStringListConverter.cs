/*
 * Converts a list of enum members to and from a JSON array, element by element, through
 * EnumWireNames.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// A list of enum members as a JSON array of their wire names.
    /// </summary>
    public class EnumListToStringListConverter<TEnum> : JsonConverter<List<TEnum>> where TEnum : struct, Enum
    {
        public override List<TEnum> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException($"Unexpected token {reader.TokenType} when reading a list of {typeof(TEnum).Name}.");
            }

            var result = new List<TEnum>();
            while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
            {
                // Strings match wire or member names in any case. Numbers are cast without
                // checking that they name a member. Any other element, null included, throws
                // JsonException.
                result.Add(EnumWireNames<TEnum>.Read(ref reader));
            }

            return result;
        }

        public override void Write(Utf8JsonWriter writer, List<TEnum> value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (var item in value)
            {
                // A value that has no member is written as its ToString text.
                writer.WriteStringValue(EnumWireNames<TEnum>.ToName(item));
            }

            writer.WriteEndArray();
        }
    }
}
