/*
 * Converts JSON text into nested dynamic values. Objects become ExpandoObject instances keyed by
 * property name, arrays become List<object?>, and strings, booleans and nulls map directly.
 * ParseElement recurses through the tree, and FromJson returns null when the root is not an
 * object.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json;

namespace Sydenor.Backend.Updater
{
    public static class ExpandoObjectHelper
    {
        public static ExpandoObject? FromJson(string jsonString)
        {
            // The parsed document is disposed when FromJson returns, after ParseElement has read
            // its values into new objects.
            using var doc = JsonDocument.Parse(jsonString);
            return ParseElement(doc.RootElement) as ExpandoObject;
        }

        private static object? ParseElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    IDictionary<string, object?> map = new ExpandoObject();
                    foreach (var property in element.EnumerateObject())
                        map[property.Name] = ParseElement(property.Value);
                    return map;
                
                case JsonValueKind.Array:
                    var list = new List<object?>();
                    foreach (var item in element.EnumerateArray())
                        list.Add(ParseElement(item));
                    return list;
                
                case JsonValueKind.String:
                    return element.GetString();
                
                case JsonValueKind.Number:
                    // Whole numbers that fit in Int64 become long; for example 3 becomes 3L, while
                    // 3.5 or 1e30 become double.
                    if (element.TryGetInt64(out long l))
                        return l;
                    return element.GetDouble();
                
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                
                case JsonValueKind.Null:
                    return null;
                
                default:
                    // Reached for JsonValueKind.Undefined, which a parsed document never produces
                    // for a real value.
                    throw new InvalidOperationException($"Unsupported JsonValueKind: {element.ValueKind}");
            }
        }
    }
}
