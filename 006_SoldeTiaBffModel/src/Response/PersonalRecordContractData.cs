namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// One kind of personal record (e.g. best power over a duration) and the user's best value for
    /// it, if any.
    /// </summary>
    [Serializable]
    public class PersonalRecordContractData
    {
        public string Id { get; set; }

        public string RootId { get; set; }

        public string RootName { get; set; }

        public string IconUrl { get; set; }

        public string Quantity { get; set; }

        public string Unit { get; set; }

        public int TimeRangeDays { get; set; }

        public string TrainingType { get; set; }

        /// <summary>
        /// Values below this threshold do not count as a record.
        /// </summary>
        public double MinThreshold { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// Null while the user has no record of this kind.
        /// </summary>
        public AchievedPersonalRecordContractData Record { get; set; }
    }

    [Serializable]
    public class AchievedPersonalRecordContractData
    {
        public double Value { get; set; }

        public DateTime DateTime { get; set; }
    }
}
