/*
 * Reads nullable reward integers that may arrive as JSON numbers, numeric strings, empty strings
 * or null. Null and empty strings become null, numeric strings and numbers become ints, and
 * anything else throws JsonException. Writing is not supported.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Notification.Model.Customizations
{
    public class RewardIntJsonConverter : JsonConverter<int?>
    {
        public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }
            
            // A string such as "25" returns 25. A non-numeric string such as "abc" fails TryParse,
            // skips the Number branch because its token is still a String, and ends at the
            // JsonException below.
            if (reader.TokenType == JsonTokenType.String)
            {
                var numberString = reader.GetString();

                if (string.IsNullOrEmpty(numberString))
                {
                    return null;
                }
                
                if (int.TryParse(numberString, out int intValue))
                {
                    return intValue;
                }
            }

            if (reader.TokenType == JsonTokenType.Number)
            {
                // GetInt32 throws for numbers that are not whole or that fall outside the int
                // range, such as 1.5.
                return reader.GetInt32();
            }

            throw new JsonException($"Unexpected token type {reader.TokenType} when parsing an integer.");
        }

        public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
