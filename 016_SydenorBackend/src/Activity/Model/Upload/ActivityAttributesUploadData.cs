/*
 * Carries the activity's phase, title, timing, exertion ratings and flags for upload as JSON,
 * shaped by System.Text.Json attributes.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityAttributesUploadData
    {
        /// <summary>
        /// Phase goes through StringToEnumConverter.
        /// </summary>
        [JsonConverter(typeof(StringToEnumConverter<ActivityPhase>))]
        public ActivityPhase Phase { get; set; }
        public string Title { get; set; }
        public int Experience { get; set; }
        /// <summary>
        /// Overrides the property name so the key is spelled startDateUTC.
        /// </summary>
        [JsonPropertyName("startDateUTC")]
        public DateTime StartDateUtc { get; set; }
        public double ElapsedTimeSeconds { get; set; }
        /// <summary>
        /// A null value leaves the key out of the output instead of writing null.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public double? MovingTimeSeconds { get; set; }
        public int HourOffset { get; set; }
        public bool RecoveredActivityAfterError { get; set; }
        public int? RateOfPerceivedExertion { get; set; }
        public int? SydenorTrainingLoad { get; set; }
        public bool Backup { get; set; }
    }
}
