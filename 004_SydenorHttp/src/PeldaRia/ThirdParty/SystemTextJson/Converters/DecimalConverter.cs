using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// Writes a decimal as a bare number without trailing zeros (2.50m as 2.5); reads a number or a
    /// number in a string, in the invariant culture.
    /// </summary>
    public class DecimalConverter : JsonConverter<decimal>
    {
        public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                var text = reader.GetString();
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed))
                {
                    return parsed;
                }

                throw new JsonException($"'{text}' is not a decimal.");
            }

            return reader.GetDecimal();
        }

        public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
        {
            // Dividing by 1 with 28 zero decimals drops the trailing zeros of the scale.
            writer.WriteNumberValue(value / 1.0000000000000000000000000000m);
        }
    }
}
