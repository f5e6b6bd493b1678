/*
 * Serializable personal record category together with the current best, copied from the client's
 * contract response and kept as JSON in the personal records cache.
 */
using System;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.PersonalRecords.Model.DataContainer
{
    [Serializable]
    public class PersonalRecordData
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// Record kind; PersonalRecordTypeExtension.Parse maps it to a type and throws on any
        /// unknown value.
        /// </summary>
        [JsonPropertyName("rootId")]
        public string RootId { get; set; }

        [JsonPropertyName("rootName")]
        public string RootName { get; set; }

        [JsonPropertyName("iconUrl")]
        public string IconUrl { get; set; }

        [JsonPropertyName("quantity")]
        public string Quantity { get; set; }

        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Day count of the record period; only -1 (all time) and 30 are accepted when items are
        /// built.
        /// </summary>
        [JsonPropertyName("timeRangeDays")]
        public int TimeRangeDays { get; set; }

        [JsonPropertyName("trainingType")]
        public string TrainingType { get; set; }

        [JsonPropertyName("minThreshold")]
        public double MinThreshold { get; set; }

        /// <summary>
        /// Higher values come first when achieved records are listed after an activity.
        /// </summary>
        [JsonPropertyName("priority")]
        public int Priority { get; set; }

        [JsonPropertyName("record")]
        public AchievedPersonalRecordData Record { get; set; }

        public PersonalRecordData(PersonalRecordContractData data)
        {
            Id = data.Id;
            RootId = data.RootId;
            RootName = data.RootName;
            IconUrl = data.IconUrl;
            Quantity = data.Quantity;
            Unit = data.Unit;
            TimeRangeDays = data.TimeRangeDays;
            TrainingType = data.TrainingType;
            MinThreshold = data.MinThreshold;
            Priority = data.Priority;

            // A missing contract record stays null, and the manager then builds no item from this
            // entry.
            Record = data.Record != null
                ? new AchievedPersonalRecordData(data.Record)
                : null;
        }

        public PersonalRecordData()
        {
        }
    }
}
