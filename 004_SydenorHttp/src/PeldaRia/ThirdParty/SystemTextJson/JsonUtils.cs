using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson
{
    /// <summary>
    /// Serialization helpers over System.Text.Json; every call without options uses
    /// JsonOptionsProvider.Default.
    /// </summary>
    public static class JsonUtils
    {
        private static readonly JsonSerializerOptions NiceDefault =
            new JsonSerializerOptions(JsonOptionsProvider.Default) { WriteIndented = true };

        /// <summary>
        /// The runtime type of the object is written, so members of a derived class are kept.
        /// </summary>
        public static string ToJSON(this object obj, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), options ?? JsonOptionsProvider.Default);
        }

        /// <summary>
        /// Same as ToJSON, indented.
        /// </summary>
        public static string ToNiceJSON(this object obj, JsonSerializerOptions options = null)
        {
            var niceOptions = options == null ? NiceDefault : new JsonSerializerOptions(options) { WriteIndented = true };
            return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), niceOptions);
        }

        public static T ToObject<T>(this string json, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Deserialize<T>(json, options ?? JsonOptionsProvider.Default);
        }

        /// <summary>
        /// Parses a JSON object into plain values: objects become IDictionary&lt;string, object&gt;,
        /// arrays IList&lt;object&gt;, whole numbers long, other numbers double. A root that is not an
        /// object gives null.
        /// </summary>
        public static IDictionary<string, object> ToDictionary(string json)
        {
            using var document = JsonDocument.Parse(json);
            return ToPlainValue(document.RootElement) as IDictionary<string, object>;
        }

        /// <summary>
        /// A mutable copy of the shared options, changed by the given action (which may be null).
        /// </summary>
        public static JsonSerializerOptions MakeCopy(Action<JsonSerializerOptions> change)
        {
            var options = JsonOptionsProvider.GetMutableCopy();
            change?.Invoke(options);
            return options;
        }

        private static object ToPlainValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = ToPlainValue(property.Value);
                    }

                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(ToPlainValue(item));
                    }

                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var whole) ? whole : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
