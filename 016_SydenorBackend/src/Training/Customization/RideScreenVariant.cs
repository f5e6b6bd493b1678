/*
 * Chooses which ride screen a customization applies to. The customization manager keys every
 * widget getter and setter by it.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training.Customization
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum RideScreenVariant
    {
        Route,
        Workout,
        Watch,
        Tutorial
    }
}
