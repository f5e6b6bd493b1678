using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// Writes an enum member as its wire name ([EnumMember] value, else the member name) and reads it
    /// back from that name.
    /// </summary>
    public class StringToEnumConverter<TEnum> : JsonConverter<TEnum> where TEnum : struct, Enum
    {
        public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return EnumWireNames<TEnum>.Read(ref reader);
        }

        public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(EnumWireNames<TEnum>.ToName(value));
        }
    }
}
