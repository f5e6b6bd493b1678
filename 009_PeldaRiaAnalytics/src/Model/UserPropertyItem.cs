/*
 * Wraps a single string that System.Text.Json writes and reads under the key "value".
 */
using System.Text.Json.Serialization;

namespace PeldaRia.Analytics.Model;

[System.Serializable]
public class UserPropertyItem
{
    public UserPropertyItem(string value)
    {
        Value = value;
    }

    /// <summary>
    /// Parameterless constructor for serializers; Value starts null.
    /// </summary>
    public UserPropertyItem() 
        : this(null)
    {
    }

    [JsonPropertyName("value")]
    public string Value { get; set; }
}
