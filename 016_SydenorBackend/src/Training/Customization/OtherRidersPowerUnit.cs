/*
 * Unit for showing other riders' power, PowerPerWeight or Ftp, serialized via
 * CamelCaseEnumConverter.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training.Customization
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum OtherRidersPowerUnit
    {
        PowerPerWeight,
        Ftp
    }
}
