/*
 * Stat types a ride screen indicator can show, serialized via CamelCaseEnumConverter. Some members
 * carry explicit numbers, so positions and values differ.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training.Customization
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum TrainingStatsIndicatorType
    {
        None,
        Speed,
        HeartRate,
        Cadence,
        BurnedKcal,
        Energy,
        Distance,
        Climb,
        Grade,
        AdvancedGrade,
        /// <summary>
        /// Given 32 out of order. Power then restarts counting at 10, so the following members run
        /// from 10 up to LapCadenceAvg at 31, leaving 32 to this member alone.
        /// </summary>
        AdvancedGradeFocus = 32,
        Power = 10,
        PowerPerWeight,
        Power3SecAvg,
        Power10SecAvg,
        NormalizedPower,
        Tss,
        Ftp,
        SpeedAvg,
        HeartRateAvg,
        CadenceAvg,
        PowerAvg,
        PowerPerWeightAvg,
        SpeedMax, 
        HeartRateMax, 
        CadenceMax, 
        PowerMax,
        PowerPerWeightMax,
        LapTime,
        LapSpeedAvg,
        LapHeartRateAvg,
        LapPowerAvg,
        /// <summary>
        /// LapCadenceAvg is 31. A member appended directly after it would take 32 and share that
        /// value with AdvancedGradeFocus.
        /// </summary>
        LapCadenceAvg,
        // Focus-mode indicators (numbered past AdvancedGradeFocus).
        PowerZone = 33,
        /// <summary>
        /// Follows PowerZone, so its value is 34.
        /// </summary>
        LapRemaining
    }
}
