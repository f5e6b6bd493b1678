using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.PeldaRia.ThirdParty.SystemTextJson
{
    /// <summary>
    /// Put on an enum type: members are written as camelCase names ("AutoPanorama" as
    /// "autoPanorama") and read back from those names or from numbers.
    /// </summary>
    public class CamelCaseEnumConverter : JsonStringEnumConverter
    {
        public CamelCaseEnumConverter() : base(JsonNamingPolicy.CamelCase)
        {
        }
    }
}
