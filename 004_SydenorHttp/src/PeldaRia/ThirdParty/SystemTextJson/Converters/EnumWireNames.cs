using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters
{
    /// <summary>
    /// Wire name of each enum member: its [EnumMember(Value = ...)] when it has one, else its own
    /// name. Shared by the enum converters of this namespace.
    /// </summary>
    internal static class EnumWireNames<TEnum> where TEnum : struct, Enum
    {
        private static readonly Dictionary<TEnum, string> Names = new Dictionary<TEnum, string>();
        private static readonly Dictionary<string, TEnum> Values = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);

        static EnumWireNames()
        {
            foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var value = (TEnum)field.GetValue(null);
                var name = field.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? field.Name;
                if (!Names.ContainsKey(value))
                {
                    Names[value] = name;
                }

                Values[name] = value;
                Values[field.Name] = value;
            }
        }

        public static string ToName(TEnum value)
        {
            return Names.TryGetValue(value, out var name) ? name : value.ToString();
        }

        /// <summary>
        /// Reads a wire name or a member name in any case, or a number.
        /// </summary>
        public static TEnum Read(ref Utf8JsonReader reader)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                return (TEnum)Enum.ToObject(typeof(TEnum), reader.GetInt64());
            }

            if (reader.TokenType != JsonTokenType.String)
            {
                throw new JsonException($"Unexpected token {reader.TokenType} when reading {typeof(TEnum).Name}.");
            }

            return FromName(reader.GetString());
        }

        public static TEnum FromName(string name)
        {
            if (name != null && Values.TryGetValue(name, out var value))
            {
                return value;
            }

            throw new JsonException($"'{name}' is not a value of {typeof(TEnum).Name}.");
        }
    }
}
