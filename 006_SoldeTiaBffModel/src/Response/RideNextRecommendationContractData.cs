namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Content;

    /// <summary>
    /// What to ride next, offered after a ride, with the progress the ride made where it counts
    /// towards a challenge.
    /// </summary>
    [Serializable]
    public class RideNextRecommendationContractData
    {
        public string Title { get; set; }

        public string IconUrl { get; set; }

        public RideNextModeContractData RideNextMode { get; set; }

        /// <summary>
        /// Null when the recommendation carries no progress.
        /// </summary>
        public ProgressContractData ProgressContract { get; set; }

        public List<ContentContractData> RecommendedItems { get; set; }

        public bool CurrentRouteCompletedBefore { get; set; }
    }

    /// <summary>
    /// Progress towards a target, e.g. 3 of 5 routes.
    /// </summary>
    [Serializable]
    public class ProgressContractData
    {
        public int Current { get; set; }

        public int Target { get; set; }

        /// <summary>
        /// The progress as it stands when the ride just done does not count (a ride changed on the
        /// way).
        /// </summary>
        public int CurrentOnInvalidRide { get; set; }
    }

    /// <summary>
    /// How regularly the user rides: the days of the current week with a ride, and the number of
    /// weeks in a row with rides (null without a streak).
    /// </summary>
    [Serializable]
    public class RideFrequencyContractData
    {
        public List<DateTime> RideDays { get; set; }
        public int? WeeksStreak { get; set; }
    }
}
