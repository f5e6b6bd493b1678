/*
 * Describes one recorded ride as read-only data: identity, timing, distance, power scores, the
 * rider and sensor snapshots, laps, pauses and per-attribute timeseries with their stats. The
 * summary view models and TrainingActivityExtensions read it. Only six members have setters:
 * PedallingExperience, WorkoutType, RecoveredActivityAfterError, RateOfPerceivedExertion,
 * SydenorTrainingLoad and TeleportUsages. IsWorkout is the one member with a body.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Model
{
    public interface ITrainingActivity
    {
        #region Properties
        bool IsBackup { get; }
        Guid LocalId { get; }
        Guid TrainingSessionId { get; }
        string ApplicationVersion { get; }
        string ApplicationPlatform { get; }
        string DeviceId { get; }
        string Title { get; }
        ActivityPhase ActivityPhase { get; }
        ActivityTrainingType ActivityType { get; }
        double NormalizedPower { get; }
        double PedallingExperience { get; set; }
        double TrainingStressScore { get; }
        double IntensityFactor { get; }
        double BurnedKCal { get; }
        bool DraftingAllowed { get; }
        string BikeFrameId { get; }
        string BikeWheelSetId { get; }
        int RouteId { get; }
        int? WorkoutId { get; }
        List<RouteSegmentsSummaries> RouteSegments { get; }
        ActivityWorkoutFtpTestResultData FtpTestResult { get; }
        ActivityWorkoutExecutionData WorkoutExecutionData { get; }
        Workout.Model.ValvoLiaAthlete ValvoLiaAthlete { get; }
        /// <summary>
        /// WorkoutType carries its own JSON name and goes through StringToEnumConverter, and it is
        /// the only member here with serialization attributes.
        /// </summary>
        [JsonPropertyName("workoutType")]
        [JsonConverter(typeof(StringToEnumConverter<WorkoutType>))]
        WorkoutType WorkoutType { get; set; }
        bool RecoveredActivityAfterError { get; set; }
        int? RateOfPerceivedExertion { get; set; }
        int? SydenorTrainingLoad { get; set; }
        string EventId { get; }
        string EventSessionId { get; }
        DateTime StartTimeUtc { get; }
        double ElapsedTimeInSeconds { get; }
        double MovingTimeInSeconds { get; }
        int? RouteEstimatedTimeInSeconds { get; }
        /// <summary>
        /// EventActivitySummaryViewModel pays the event's full coins only when this has a value,
        /// and otherwise prorates them by distance.
        /// </summary>
        double? FinishTimeSeconds { get; }
        double ElapsedDistanceInMeters { get; }
        /// <summary>
        /// IsRouteCompleted compares this with 1 within 0.01, so a fully ridden route reads about
        /// 1.0, not 100.
        /// </summary>
        double? CompletionPercentage { get; }
        double ElevationGainInMetres { get; }
        IUserSnapshot UserSnapshot { get; }
        double? LastRoutePositionMeters { get; }
        IReadOnlyList<Pause> Pauses { get; }
        IReadOnlyList<Lap> Laps { get; }
        IReadOnlyList<FlyByRiderInfo> FlyByRiders { get; }
        ISensorSetSnapshot SensorSetSnapshot { get; }
        bool RealityLevelModified { get; }
        bool RouteDistanceModified { get; }
        double? GroupRidePowerSavingPercentage { get; }
        /// <summary>
        /// ControlWorkoutActivitySummaryViewModel reads the Power and HeartRate series from here
        /// and falls back to empty lists when a key is missing.
        /// </summary>
        IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> Timeseries { get; }
        IReadOnlyDictionary<SydenorAttribute, ITimeseriesStats> TimeseriesStats { get; }
        List<ActivityTeleportUsageData> TeleportUsages { get; set; }
        #endregion
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a Route activity counts only when WorkoutId has a
        /// value. A Route with WorkoutId 7 gives true and a Route with null gives false, while the
        /// four workout types give true regardless. As a default interface member it is reachable
        /// only through an ITrainingActivity reference unless a class declares its own.
        /// </summary>
        public bool IsWorkout => ActivityType == ActivityTrainingType.Workout ||
                                 ActivityType == ActivityTrainingType.WorkoutFtpTest ||
                                 ActivityType == ActivityTrainingType.PowerControlWorkout ||
                                 ActivityType == ActivityTrainingType.SlopeControlWorkout ||
                                 ActivityType == ActivityTrainingType.Route && WorkoutId.HasValue;
    }

    /// <summary>
    /// Mutable pair of a segment id and the seconds spent on it, as listed in RouteSegments.
    /// </summary>
    public class RouteSegmentsSummaries
    {
        #region Public Properties

        public string SegmentId { get; set; }
        public double ElapsedTimeSeconds { get; set; }

        #endregion
    }
}
