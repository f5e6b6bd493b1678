/*
 * Holds the figures gathered for one training run for analytics. GetCompletePercent reads its
 * training type, times, distance and route length. The context collector's WithAnalyticData reads
 * its time, reality level, rider counts and pace partner settings.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using Riders;

    public class MainTrainingActivityAnalyticsData
    {
        public IRider UserRider { get; set; }

        public double RouteLength { get; set; }

        public int RouteId { get; set; }

        public string EventId { get; set; }

        public double DelayedStart { get; set; }

        public double Time { get; set; }

        public double TotalPauseTime { get; set; }

        public double WorkedTime { get; set; }

        public double Distance { get; set; }

        public AnalyticTrainingType TrainingType { get; set; }

        /// <summary>
        /// Nullable, so a training with no workout can leave it null.
        /// </summary>
        public int? WorkoutId { get; set; }

        public int GhostRiderCount { get; set; }

        public int VirtualRiderCount { get; set; }

        public AnalyticPacePartnerSettings PacePartnerSettings { get; set; }

        public Guid AnalyticActivityId { get; set; }

        public bool PersonalBestEnabled { get; set; }
        
        public double RealityLevel { get; set; }
    }
}
