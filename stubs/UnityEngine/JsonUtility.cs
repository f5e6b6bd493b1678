// Stand-in for UnityEngine.JsonUtility (the engine): JSON of an object's public fields (not its
// properties), names matched exactly, through System.Text.Json.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Private fields marked SerializeField are left out here, though Unity's JsonUtility
        /// writes them.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepFieldsOnly } }
        };

        public static string ToJson(object obj) => obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), Options);

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Options);

        private static void KeepFieldsOnly(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                if (!(typeInfo.Properties[i].AttributeProvider is FieldInfo))
                    typeInfo.Properties.RemoveAt(i);
            }
        }
    }
}
