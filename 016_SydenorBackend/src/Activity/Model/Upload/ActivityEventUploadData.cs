/*
 * Links an uploaded activity to an event and a session, with the training type and an optional
 * finish time.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityEventUploadData
    {
        public string Id { get; set; }
        public string SessionId { get; set; }
        [JsonConverter(typeof(StringToEnumConverter<ActivityTrainingType>))]
        public ActivityTrainingType Type { get; set; }
        public double? FinishTimeSeconds { get; set; }
    }
}
