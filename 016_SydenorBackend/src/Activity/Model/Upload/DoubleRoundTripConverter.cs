/*
 * JSON converter for double that writes finite values in round-trip form and writes NaN and the
 * infinities as strings, because plain JSON numbers cannot hold them. Reading accepts both numbers
 * and those strings.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.Upload {
	public class DoubleRoundTripConverter : JsonConverter<double> {
		public override double Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
			if (reader.TokenType == JsonTokenType.Number)
				return reader.GetDouble();
			if (reader.TokenType == JsonTokenType.String) {
				string str = reader.GetString();
				// Empty or blank strings read as 0.
				if (string.IsNullOrWhiteSpace(str))
					return 0;
				if (str == "NaN")
					return Double.NaN;
				if (str == "Infinity" || str == "+Infinity")
					return Double.PositiveInfinity;
				if (str == "-Infinity")
					return Double.NegativeInfinity;
				// Any other string is parsed with NumberStyles.Any in the invariant culture, so
				// "1,234.5" reads as 1234.5.
				if (Double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out double d))
					return d;
				throw new JsonException($"Could not parse '{str}' as double.");
			}
			throw new JsonException($"Unexpected token {reader.TokenType} when reading double.");
		}

		public override void Write(Utf8JsonWriter writer, double value, JsonSerializerOptions options) {
			if (Double.IsNaN(value)) {
				writer.WriteStringValue("NaN");
				return;
			}
			if (Double.IsPositiveInfinity(value)) {
				writer.WriteStringValue("Infinity");
				return;
			}
			if (Double.IsNegativeInfinity(value)) {
				writer.WriteStringValue("-Infinity");
				return;
			}
			// "R" keeps enough digits for the text to parse back to the same double, and the raw
			// write skips the writer's input validation.
			writer.WriteRawValue(value.ToString("R", CultureInfo.InvariantCulture), skipInputValidation: true);
		}
	}
}
