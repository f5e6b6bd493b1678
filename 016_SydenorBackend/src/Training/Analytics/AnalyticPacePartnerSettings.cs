// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Serialized with System.Text.Json into the pace_partner_settings context parameter. Both
    /// arrays start empty, so an unset list is written as [] rather than null.
    /// </summary>
    [Serializable]
    public class AnalyticPacePartnerSettings
    {
        public const string AdaptiveValue = "PPA";

        [JsonPropertyName("pace_riders_power")] 
        public decimal[] PaceRidersPower { get; set; } = Array.Empty<decimal>();

        [JsonPropertyName("pace_riders_adaptive")] 
        public string[] PaceRidersAdaptive { get; set; } = Array.Empty<string>();
    }
}
