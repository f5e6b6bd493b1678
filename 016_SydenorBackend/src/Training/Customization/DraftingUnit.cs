/*
 * Unit for drafting values, watts or percent, serialized through CamelCaseEnumConverter.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training.Customization
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum DraftingUnit
    {
        Watt,
        Percent
    }
}
