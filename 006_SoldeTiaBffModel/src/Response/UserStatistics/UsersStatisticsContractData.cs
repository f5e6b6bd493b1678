/*
 * Returns statistics for several users at once: a count plus a dictionary from a string key to one
 * batch item of activity totals, each with a nested longest-distance record. Count is stored apart
 * from the dictionary, so nothing here keeps it equal to UserStats.Count.
 */
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Response.UserStatistics
{
    public class UsersStatisticsContractData
    {
        public int Count { get; set; }
        public Dictionary<string, UserStatsBatchItemContractData> UserStats { get; set; }
    }

    public class UserStatsBatchItemContractData
    {
        public int ActivitiesCompleted { get; set; }
        public double AscendedMeters { get; set; }
        public double AvgPowerWatts { get; set; }
        public double AvgSpeedMs { get; set; }
        public int CompletedChallenges { get; set; }
        public int CompletedRaces { get; set; }
        public int CompletedUniqueRoutes { get; set; }
        public int CompletedWorkouts { get; set; }
        public int DaysActive { get; set; }
        public double DistanceMeters { get; set; }
        public double DurationSeconds { get; set; }
        public double EnergyKilocalories { get; set; }
        /// <summary>
        /// Energy is kept in both kilocalories and kilojoules, and neither is computed from the
        /// other here.
        /// </summary>
        public double EnergyKilojoules { get; set; }
        public LongestDistanceContractData LongestDistance { get; set; }
        public int VisitedCountries { get; set; }
        public double WorkoutsDurationSeconds { get; set; }
    }

    public class LongestDistanceContractData
    {
        public string ActivityId { get; set; }
        public double Meters { get; set; }
    }
}
