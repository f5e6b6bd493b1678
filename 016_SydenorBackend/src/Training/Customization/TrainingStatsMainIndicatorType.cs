/*
 * Metrics the main training stats indicator can show, serialized via CamelCaseEnumConverter.
 * Values are implicit and sequential, from Power at 0 to Power30s at 20.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training.Customization
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum TrainingStatsMainIndicatorType
    {
        Power,
        PowerPerWeight,
        PowerPerWeight3SecAvg,
        Power3SecAvg,
        Ftp,
        Ftp3SecAvg,
        Speed,
        HeartRate,
        Cadence,
        Calories,
        KJ,
        Distance,
        Elevation,
        // Named by the ride-screen widgets (font sizes, focus-mode power panels).
        Pace,
        SlopePercent,
        SlopeFramed,
        SlopeMeters,
        DistanceToGo,
        AltitudeToGo,
        Power10s,
        Power30s
    }
}
