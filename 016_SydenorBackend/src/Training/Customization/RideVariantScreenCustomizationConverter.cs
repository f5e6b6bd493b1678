/*
 * Reads the variant-to-customization map from JSON leniently: property names are matched to
 * RideScreenVariant ignoring case, unknown names are logged and their values skipped, and a value
 * that fails to deserialize is logged rather than failing the whole read. Writing hands the
 * dictionary to the serializer with the given options.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.Customization
{
    public class RideVariantScreenCustomizationConverter : JsonConverter<Dictionary<RideScreenVariant, RideVariantScreenCustomization>>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        public override Dictionary<RideScreenVariant, RideVariantScreenCustomization> Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            var dict = new Dictionary<RideScreenVariant, RideVariantScreenCustomization>();

            // Any token other than an object start yields an empty dictionary without reading
            // further.
            if (reader.TokenType != JsonTokenType.StartObject)
                return dict;

            // Values are consumed by Deserialize or Skip, so the EndObject met at this level is
            // the end of the map itself.
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                    break;

                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    var propName = reader.GetString();

                    // Example: "workout" matches RideScreenVariant.Workout; a name matching no
                    // value is logged and its value skipped.
                    if (!EnumUtils<RideScreenVariant>.TryConvert(propName, out var variant, ignoreCase: true))
                    {
                        Log.Warn("RideScreenCustomization - Unknown screen variant [Variant: {Variant}]", propName);
                        reader.Skip();
                        continue;
                    }

                    try
                    {
                        var kpi = JsonSerializer.Deserialize<RideVariantScreenCustomization>(ref reader, options);
                        if (kpi != null)
                        {
                            // A duplicate variant, e.g. both "Workout" and "workout", makes Add
                            // throw; the catch below logs it and the first entry is kept.
                            dict.Add(variant, kpi);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Warn(e, "RideScreenCustomization - Failed to deserialize screen customization [Variant: {Variant}, Message: {Message}]", propName, e.Message);
                        reader.Skip();
                    }
                }
            }

            return dict;
        }

        public override void Write(
            Utf8JsonWriter writer,
            Dictionary<RideScreenVariant, RideVariantScreenCustomization> value,
            JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, options);
        }
    }
}
