/*
 * Serializable achieved personal record, holding the reached value and when it was reached. It is
 * copied from the client's contract response or set directly, and attributes fix its JSON names.
 */
using System;
using SoldeTia.Bff.Model.Response;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.PersonalRecords.Model.DataContainer
{
    [Serializable]
    public class AchievedPersonalRecordData
    {
        [JsonPropertyName("value")]
        public double Value { get; set; }

        [JsonPropertyName("dateTime")]
        public DateTime DateTime { get; set; }

        public AchievedPersonalRecordData(AchievedPersonalRecordContractData data)
        {
            Value = data.Value;
            DateTime = data.DateTime;
        }

        public AchievedPersonalRecordData(double value, DateTime dateTime)
        {
            Value = value;
            DateTime = dateTime;
        }

        /// <summary>
        /// Empty constructor that System.Text.Json uses when reading the data back.
        /// </summary>
        public AchievedPersonalRecordData()
        {
        }
    }
}
