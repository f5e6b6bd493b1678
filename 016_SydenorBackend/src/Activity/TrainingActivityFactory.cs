/*
 * Builds an ITrainingActivity record from a training session and its main rider. CreateActivity
 * matches the concrete training type and hands it to a typed private overload. Each overload first
 * calls CreateActivityInternal, which validates the training and rider and fills in the fields
 * shared by every activity. The overload then adds data for its own type, such as workout scores,
 * event ids, route completion, last position or fly-by riders. The helper setters run after the
 * shared fields are filled, and SetLastPosition reads the Timeseries copy made there. When
 * validation fails, an ActivityValidationException with a severity is thrown and no activity is
 * returned, for example for sessions that are too short or that used simulators outside debug
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Device;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.Workout.Model;
using PeldaRia.Configurations;
using EventLogger = PeldaRia.Logging.SydenorLogger;

namespace Sydenor.Backend.Activity
{
    /// <summary>
    /// Holds no per-activity state: each call builds a fresh TrainingActivityImpl, so one factory
    /// instance can serve many trainings.
    /// </summary>
    public class TrainingActivityFactory : ITrainingActivityFactory
    {
        /// <summary>
        /// Supplies the device id stamped on each activity; it is required and checked for null in
        /// the constructor.
        /// </summary>
        private readonly PlatformMethods platformMethods;
        /// <summary>
        /// Only its IsDebug flag is read, to decide whether activities recorded with simulators are
        /// rejected.
        /// </summary>
        private readonly IBuildConfig buildConfig;
        /// <summary>
        /// Optional; when it is null, the sensor snapshot is built with null in place of the
        /// connected input devices.
        /// </summary>
        private readonly IUnityInputDeviceProvider unityInputDeviceProvider;
        private static readonly NLog.ILogger Log = EventLogger.GetLogger();

        /// <summary>
        /// Serves as the minimum moving time and as the base of the minimum valid power sample
        /// count in ValidateInput.
        /// </summary>
        private const double MinActivityDurationInSeconds = 30;

        /// <summary>
        /// Throws ArgumentNullException for a missing platformMethods or buildConfig, but accepts a
        /// missing input device provider.
        /// </summary>
        public TrainingActivityFactory(PlatformMethods platformMethods, IBuildConfig buildConfig, IUnityInputDeviceProvider unityInputDeviceProvider = null)
        {
            this.platformMethods = platformMethods ?? throw new ArgumentNullException(nameof(platformMethods));
            this.buildConfig = buildConfig ?? throw new ArgumentNullException(nameof(buildConfig));
            this.unityInputDeviceProvider = unityInputDeviceProvider;
        }

        /// <summary>
        /// Each arm passes a variable of the matched concrete type, so overload resolution picks
        /// the typed private CreateActivity and does not recurse into this method. The power
        /// control and slope control arms come before WorkoutTraining, and the race and group ride
        /// arms come before RouteTraining. Race and group ride trainings are also used as
        /// RouteTraining here, so a broader arm placed first would capture them. Any other type
        /// throws ArgumentException.
        /// </summary>
        public ITrainingActivity CreateActivity(ITraining training, bool asBackup = false)
        {
            var activity = training switch
            {
                WarmupTraining warmupTraining => CreateActivity(warmupTraining),
                CooldownTraining coolDownTraining => CreateActivity(coolDownTraining),
                PowerControlWorkoutTraining powerControlWorkoutTraining => CreateActivity(powerControlWorkoutTraining),
                SlopeControlWorkoutTraining slopeControlWorkoutTraining => CreateActivity(slopeControlWorkoutTraining),
                WorkoutTraining workoutTraining => CreateActivity(workoutTraining),
                RaceTraining raceTraining => CreateActivity(raceTraining),
                GroupRideTraining groupRideTraining => CreateActivity(groupRideTraining),
                RouteTraining routeTraining => CreateActivity(routeTraining),
                _ => throw new ArgumentException("Unsupported training type: " + training.GetType().Name)
            };

            // Set only after the typed overload has returned, so none of the per-type builders can
            // see or change the backup flag.
            activity.IsBackup = asBackup;
            return activity;
        }

        /// <summary>
        /// Validation runs before anything is read from the rider, so a rejected training allocates
        /// no activity. Timeseries and TimeseriesStats are built from the same SamplesBuffers keys,
        /// so both dictionaries hold exactly the same attributes. Negative climb is stored as 0
        /// elevation gain. Laps are taken from the rider's laps, and a final lap is appended when
        /// the recorded laps stop short of the totals.
        /// </summary>
        private TrainingActivityImpl CreateActivityInternal(ITraining training, BaseRouteRider rider, int routeId, string title, bool draftingAllowed = false, ActivityPhase phase = ActivityPhase.Normal)
        {
            ValidateInput(training, rider);

            return new TrainingActivityImpl
            {
                LocalId = training.TrainingActivityLocalId,
                TrainingSessionId = training.TrainingSessionId,
                ActivityType = training.TrainingType,
                ActivityPhase = phase,
                StartTimeUtc = training.StartTimeUtc,
                ElapsedTimeInSeconds = training.TotalTime,
                MovingTimeInSeconds = training.Time,
                RouteId = routeId,
                Title = title,
                BikeFrameId = rider.SelectedFrameId,
                BikeWheelSetId = rider.SelectedWheelsId,
                ElapsedDistanceInMeters = rider.Distance,
                ElevationGainInMetres = rider.Climb >= 0 ? rider.Climb : 0,
                DraftingAllowed = draftingAllowed,
                PedallingExperience = rider.PedallingExperience,
                UserSnapshot = new UserSnapshot(rider),
                SensorSetSnapshot = new SensorSetSnapshot(training.DeviceSet, unityInputDeviceProvider?.GetConnectedDevices()),
                ApplicationVersion = AppConfig.Version,
                ApplicationPlatform = PlatformMethods.GetPlatform(),
                DeviceId = platformMethods.DeviceId(),
                Pauses = training.Pauses.ToList(),
                Laps = CreateLaps(rider.Laps, rider.Distance, training.Time, training.TotalTime),

                Timeseries = rider.SamplesBuffers.ToDictionary(
                    pair => pair.Key,
                    pair => pair.Value.Samples.ToList() as IReadOnlyList<double>),

                TimeseriesStats = rider.SamplesBuffers.ToDictionary(
                    pair => pair.Key,
                    pair => new TimeseriesStats(pair.Key, pair.Value) as ITimeseriesStats),

                NormalizedPower = rider.NormalizedPower,
                TrainingStressScore = rider.TrainingStressScore,
                IntensityFactor = rider.IntensityFactor,
                BurnedKCal = rider.BurnedKCal
            };
        }

        /// <summary>
        /// Checks run in order, and the first failure throws. A null training or rider throws
        /// ArgumentNullException. Simulator use in a non-debug build throws with Info severity.
        /// Moving time under 30 seconds throws with Error severity. Fewer than 29 valid power
        /// samples throws with Warn severity.
        /// </summary>
        private void ValidateInput(ITraining training, RealRider rider)
        {
            if (training == null)
            {
                throw new ArgumentNullException(nameof(training));
            }

            if (rider == null)
            {
                throw new ArgumentNullException(nameof(rider));
            }

            if (rider.UsedSimulators && !buildConfig.IsDebug)
            {
                throw new ActivityValidationException("Simulators are not allowed in production.", Severity.Info);
            }

            if (training.Time < MinActivityDurationInSeconds)
            {
                throw new ActivityValidationException($"Activity duration is too short: {training.Time} seconds. Minimum duration is {MinActivityDurationInSeconds} seconds.", Severity.Error);
            }

            // The power check runs only when a Power buffer exists, so a rider with no power
            // buffer passes. The threshold is 30 - 1 = 29, so 29 valid samples pass and 28 throw.
            if (rider.SamplesBuffers.TryGetValue(SydenorAttribute.Power, out var powerSamples) && powerSamples.ValidCount < MinActivityDurationInSeconds - 1)
            {
                throw new ActivityValidationException($"Activity has too few power valid samples: {powerSamples.ValidCount}. Minimum valid samples count is {MinActivityDurationInSeconds}.", Severity.Warn);
            }
        }

        /// <summary>
        /// The title is "Warm Up - " followed by the route name. Drafting keeps its default of
        /// false, and the phase is set to Warmup.
        /// </summary>
        private TrainingActivityImpl CreateActivity(WarmupTraining training) =>
            CreateActivityInternal(training, training.MainRider, training.RouteId, "Warm Up - " + training.RouteData.RouteOverview.Name, phase: ActivityPhase.Warmup);

        /// <summary>
        /// Same as the warm-up case, but with a "Cool Down - " title prefix and the Cooldown phase.
        /// </summary>
        private TrainingActivityImpl CreateActivity(CooldownTraining training) =>
            CreateActivityInternal(training, training.MainRider, training.RouteId, "Cool Down - " + training.RouteData.RouteOverview.Name, phase: ActivityPhase.Cooldown);

        /// <summary>
        /// Uses a fixed title, has no workout id, and has no completion percentage, unlike
        /// WorkoutTraining.
        /// </summary>
        private TrainingActivityImpl CreateActivity(PowerControlWorkoutTraining training)
        {
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, "Power Control Workout");
            SetFlyByRiders(activity, training.FlyByRiders);
            activity.WorkoutType = WorkoutType.PowerControlWorkout;

            return activity;
        }

        private TrainingActivityImpl CreateActivity(SlopeControlWorkoutTraining training)
        {
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, "Slope Control Workout");
            SetFlyByRiders(activity, training.FlyByRiders);
            activity.WorkoutType = WorkoutType.SlopeControlWorkout;

            return activity;
        }

        /// <summary>
        /// The completion percentage comes from the rider's training time against the workout
        /// duration, not from the route distance.
        /// </summary>
        private TrainingActivityImpl CreateActivity(WorkoutTraining training)
        {
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, training.Workout.Name);

            SetWorkoutCompletionPercent(activity, training);
            SetFlyByRiders(activity, training.FlyByRiders);

            activity.WorkoutId = training.Workout.Id;
            activity.WorkoutType = training.Workout.WorkoutType;
            activity.ValvoLiaAthlete = training.ValvoLiaAthlete;

            // FTP test data is copied into a separate activity object only when the training holds
            // a result; otherwise FtpTestResult stays null.
            if (training.FtpTestResult != null)
            {
                activity.FtpTestResult = new ActivityWorkoutFtpTestResultData
                {
                    WorkoutType = training.FtpTestResult.WorkoutType,
                    Ftp = training.FtpTestResult.Ftp,
                    LastCompletedTestSegmentIndex = training.FtpTestResult.LastCompletedTestSegmentIndex
                };
            }

            // The tracker is finalized only for finished trainings, before its totals are read
            // below. Unfinished trainings are read as they stand.
            if (training.State == TrainingState.Finished)
            {
                training.ExecutionTracker.FinalizeExecution();
            }

            activity.WorkoutExecutionData = CreateWorkoutExecutionData(training.ExecutionTracker);

            return activity;
        }

        /// <summary>
        /// The segment's average target is always reported as a Power target, whatever the workout
        /// type.
        /// </summary>
        private static ActivityWorkoutSegmentExecutionData CreateWorkoutSegmentExecutionData(WorkoutSegmentExecution segmentExecution) =>
            new()
            {
                ScorePercentage = segmentExecution.AverageScore,
                AverageTarget = new ActivityWorkoutSegmentTargetData
                {
                    Type = SydenorAttribute.Power,
                    Value = segmentExecution.GetAverageTargetPower()
                },
                SkippedDurationSeconds = segmentExecution.SkippedDuration
            };

        /// <summary>
        /// A null tracker yields null execution data. A null segment list yields an empty Segments
        /// list, so consumers can tell "no tracker" apart from "no segments".
        /// </summary>
        private static ActivityWorkoutExecutionData CreateWorkoutExecutionData(WorkoutExecutionTracker tracker)
        {
            if (tracker == null)
            {
                return null;
            }

            return new ActivityWorkoutExecutionData
            {
                TotalScorePercentage = tracker.GetTotalExecutionScore(),
                SkippedDurationSeconds = tracker.TotalSkippedDuration,
                Segments = tracker.SegmentExecutions?.Select(CreateWorkoutSegmentExecutionData).ToList() ?? new List<ActivityWorkoutSegmentExecutionData>()
            };
        }

        private TrainingActivityImpl CreateActivity(RouteTraining training)
        {
            // Passes the training's DraftingEnabled flag on as DraftingAllowed; the other
            // route-based overloads take it from their event instead.
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, training.RouteData.RouteOverview.Name, training.DraftingEnabled);

            activity.RealityLevelModified = training.MainRider.RealityLevelModified;
            // The estimated time is truncated to whole seconds by the int cast, so 5400.9 s
            // becomes 5400.
            activity.RouteEstimatedTimeInSeconds = (int)training.RouteData.RouteOverview.EstimatedTime.TotalSeconds;
            SetRouteSegmentsSummaries(activity, training.SegmentResults);
            SetLastPosition(activity, training);

            SetRouteCompletionPercent(activity, training);
            SetRouteDistanceModified(activity, training);
            SetFlyByRiders(activity, training.FlyByRiders);

            return activity;
        }

        /// <summary>
        /// With null or empty results, RouteSegments is left at its default of null rather than set
        /// to an empty list.
        /// </summary>
        private static void SetRouteSegmentsSummaries(TrainingActivityImpl activity, List<RouteSegmentResult> trainingSegmentResults)
        {
            if (trainingSegmentResults == null || trainingSegmentResults.Count == 0)
            {
                return;
            }

            activity.RouteSegments = trainingSegmentResults.Select(result => new RouteSegmentsSummaries
            {
                SegmentId = result.Segment.Id,
                ElapsedTimeSeconds = result.Time
            }).ToList();
        }

        /// <summary>
        /// Race activities carry the event and session ids. A finish time is set only for riders
        /// who actually reached the finish, and segment summaries are included.
        /// </summary>
        private TrainingActivityImpl CreateActivity(RaceTraining training)
        {
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, training.RouteData.RouteOverview.Name, training.OnlineRace.Drafting);

            activity.EventId = training.OnlineRace.EventId;
            activity.EventSessionId = training.OnlineRace.Id;
            activity.RouteEstimatedTimeInSeconds = (int)training.RouteData.RouteOverview.EstimatedTime.TotalSeconds;
            // Marks the activity as recovered when the main rider rejoined the event after a
            // disconnect.
            activity.RecoveredActivityAfterError = training.MainRider.ReconnectedToEvent;

            SetLastPosition(activity, training);
            SetRouteDistanceModified(activity, training);
            SetRouteCompletionPercent(activity, training);
            SetFlyByRiders(activity, training.FlyByRiders);
            SetRouteSegmentsSummaries(activity, training.SegmentResults);
            SetRaceTime(activity, training);

            return activity;
        }

        /// <summary>
        /// Unlike races, group ride activities record no route segment summaries.
        /// </summary>
        private TrainingActivityImpl CreateActivity(GroupRideTraining training)
        {
            var activity = CreateActivityInternal(training, training.MainRider, training.RouteId, training.RouteData.RouteOverview.Name, training.GroupRide.Drafting);

            activity.EventId = training.GroupRide.EventId;
            activity.EventSessionId = training.GroupRide.Id;
            activity.GroupRidePowerSavingPercentage = training.PowerSaving;
            // Any non-zero power saving percentage flags the activity as reality-modified; 0
            // leaves the flag false.
            activity.RealityLevelModified = training.PowerSaving != 0;
            activity.RouteEstimatedTimeInSeconds = (int)training.RouteData.RouteOverview.EstimatedTime.TotalSeconds;
            activity.RecoveredActivityAfterError = training.MainRider.ReconnectedToEvent;

            SetLastPosition(activity, training);
            SetRouteDistanceModified(activity, training);
            SetRouteCompletionPercent(activity, training);
            SetFlyByRiders(activity, training.FlyByRiders);
            SetRaceTime(activity, training);

            return activity;
        }

        /// <summary>
        /// The comparison is strict: with a 10-second minimum, a rider seen for exactly 10 seconds
        /// is dropped and one seen for 10.5 seconds is kept.
        /// </summary>
        private static void SetFlyByRiders(TrainingActivityImpl activity, IEnumerable<FlyByRiderInfo> flyByRiders)
        {
            var flyByTimeSeconds = AppConfig.Training.MinFlyByTimeInSeconds;
            activity.FlyByRiders = flyByRiders.Where(r => r.FlyByTimeInSeconds > flyByTimeSeconds).ToList();
        }

        /// <summary>
        /// The value is a fraction from 0 to 1, not a percentage. 7,500 m ridden on a 10,000 m
        /// route gives 0.75, and 12,000 m gives 1 after clamping. A route length of 0 or less gives
        /// 0.
        /// </summary>
        private static void SetRouteCompletionPercent<T>(TrainingActivityImpl activity, BaseRouteTraining<T> training) where T : BaseRouteRider =>
            activity.CompletionPercentage = training.RouteData.RouteOverview.DistanceMeters > 0 ? Math.Clamp(training.MainRider.ActivityDistance / training.RouteData.RouteOverview.DistanceMeters, 0, 1) : 0;

        /// <summary>
        /// Zero or negative training time leaves the percentage null rather than 0. For example,
        /// 1,800 s against a 3,600 s workout gives 0.5.
        /// </summary>
        private static void SetWorkoutCompletionPercent(TrainingActivityImpl activity, WorkoutTraining training) =>
            activity.CompletionPercentage = training.MainRider.TrainingTime > 0 ? Math.Clamp(training.MainRider.TrainingTime / training.Workout.Duration, 0, 1) : null;

        /// <summary>
        /// With unrestricted teleport, the route is never reported as modified and teleport usages
        /// are dropped. Otherwise both values come from the rider and the training.
        /// </summary>
        private static void SetRouteDistanceModified(TrainingActivityImpl activity, RouteTraining training)
        {
            if (training.UnrestrictedTeleport)
            {
                activity.RouteDistanceModified = false;
                activity.TeleportUsages = null;

                return;
            }

            activity.RouteDistanceModified = training.MainRider.RouteDistanceModified;
            activity.TeleportUsages = training.TeleportUsageData;
        }

        /// <summary>
        /// The lap distance is capped at the route length, so 10,250 m on a 10,000 m route is
        /// stored as 10,000. Math.Min returns NaN when either side is NaN, which sends that case
        /// into the recovery branch.
        /// </summary>
        private static void SetLastPosition(TrainingActivityImpl activity, RouteTraining training)
        {
            var lastPosition = training.MainRider.LapDistance;
            var maxDistance = training.RouteData.RouteOverview.DistanceMeters;
            var clampedPosition = Math.Min(lastPosition, maxDistance);
            if (!double.IsFinite(clampedPosition))
            {
                // This relies on Timeseries having already been filled by CreateActivityInternal.
                // A recovered value is capped at the route length as well, and with nothing to
                // recover the position is stored as null.
                var recovered = LastFiniteSample(activity.Timeseries, SydenorAttribute.RouteDistance);
                Log.Warn("Rider's last route position is not finite, recovering last recorded finite position [Recovered: {Recovered}, LapDistance: {LapDistance}]", recovered, training.MainRider.LapDistance);
                activity.LastRoutePositionMeters = recovered.HasValue ? Math.Min(recovered.Value, maxDistance) : (double?)null;
            }
            else
            {
                activity.LastRoutePositionMeters = clampedPosition;
            }
        }

        /// <summary>
        /// Scans the buffer from the end and returns the newest finite value. For example, [10, 20,
        /// NaN] gives 20. A missing dictionary, a missing attribute, or a buffer with no finite
        /// value gives null.
        /// </summary>
        internal static double? LastFiniteSample(IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries, SydenorAttribute attribute)
        {
            if (timeseries == null || !timeseries.TryGetValue(attribute, out var buffer))
            {
                return null;
            }

            for (var i = buffer.Count - 1; i >= 0; i--)
            {
                if (double.IsFinite(buffer[i]))
                {
                    return buffer[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Both conditions are needed: a finished event whose main rider is not at the finish
        /// leaves FinishTimeSeconds null.
        /// </summary>
        private static void SetRaceTime(TrainingActivityImpl activity, EventTraining training) =>
            activity.FinishTimeSeconds = training.IsFinished && training.MainRider.IsAtFinish ? training.EventTime : null;

        /// <summary>
        /// The closing lap is synthesized only when the rider already has laps; with none, an empty
        /// list is returned even if distance was covered.
        /// </summary>
        private static List<Lap> CreateLaps(IReadOnlyList<Lap> riderLaps, double elapsedDistance, double movingTime, double elapsedTime)
        {
            if (riderLaps == null || riderLaps.Count == 0)
            {
                return new List<Lap>();
            }

            var list = riderLaps.ToList();
            var lastLap = list.Last();

            const float epsilon = 0.1f;
            // The last lap counts as closing the activity if either its end distance or its end
            // elapsed time is within 0.1 of the totals. For example, a lap ending at 1,499.95 m
            // against 1,500 m elapsed adds nothing.
            if (Math.Abs(elapsedDistance - lastLap.EndDistance) <= epsilon || Math.Abs(elapsedTime - lastLap.EndOffsetElapsedTime) <= epsilon)
            {
                return list;
            }

            // For example, two laps with the last ending at 1,000 m and 400 s, against totals of
            // 1,500 m and 600 s, add "Lap 3" from 1,000 m / 400 s to 1,500 m / 600 s. Its moving
            // time starts at the last lap's moving end.
            list.Add(new Lap(
                name: $"Lap {list.Count + 1}",
                startOffsetMovingTime: lastLap.EndOffsetMovingTime,
                startOffsetElapsedTime: lastLap.EndOffsetElapsedTime,
                endOffsetMovingTime: movingTime,
                endOffsetElapsedTime: elapsedTime,
                startDistance: lastLap.EndDistance,
                endDistance: elapsedDistance));

            return list;
        }

        /// <summary>
        /// A mutable carrier that the typed overloads fill step by step. Members a given overload
        /// does not set keep their defaults, and RateOfPerceivedExertion and SydenorTrainingLoad
        /// are not assigned anywhere in this factory.
        /// </summary>
        private class TrainingActivityImpl : ITrainingActivity
        {
            public bool IsBackup { get; set; }
            public Guid LocalId { get; set; }
            public Guid TrainingSessionId { get; set; }
            public string ApplicationVersion { get; set; }
            public string ApplicationPlatform { get; set; }
            public string DeviceId { get; set; }
            public string Title { get; set; }
            public ActivityPhase ActivityPhase { get; set; }
            public ActivityTrainingType ActivityType { get; set; }
            public double NormalizedPower { get; set; }
            public double PedallingExperience { get; set; }
            public double TrainingStressScore { get; set; }
            public double IntensityFactor { get; set; }
            public double BurnedKCal { get; set; }
            public bool DraftingAllowed { get; set; }
            public string BikeFrameId { get; set; }
            public string BikeWheelSetId { get; set; }
            public int RouteId { get; set; }
            public int? WorkoutId { get; set; }
            public List<RouteSegmentsSummaries> RouteSegments { get; set; }
            public ActivityWorkoutFtpTestResultData FtpTestResult { get; set; }
            public ActivityWorkoutExecutionData WorkoutExecutionData { get; set; }
            public ValvoLiaAthlete ValvoLiaAthlete { get; set; }
            public WorkoutType WorkoutType { get; set; }
            public bool RecoveredActivityAfterError { get; set; }
            public int? RateOfPerceivedExertion { get; set; }
            public int? SydenorTrainingLoad { get; set; }
            public string EventId { get; set; }
            public string EventSessionId { get; set; }
            public DateTime StartTimeUtc { get; set; }
            public double ElapsedTimeInSeconds { get; set; }
            public double MovingTimeInSeconds { get; set; }
            public int? RouteEstimatedTimeInSeconds { get; set; }
            public double? FinishTimeSeconds { get; set; }
            public double ElapsedDistanceInMeters { get; set; }
            /// <summary>
            /// Holds a fraction from 0 to 1. It is null for workouts with no training time and for
            /// training types that never set it.
            /// </summary>
            public double? CompletionPercentage { get; set; }
            public double ElevationGainInMetres { get; set; }
            public IUserSnapshot UserSnapshot { get; set; }
            public IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> Timeseries { get; set; }
            public IReadOnlyDictionary<SydenorAttribute, ITimeseriesStats> TimeseriesStats { get; set; }
            public List<ActivityTeleportUsageData> TeleportUsages { get; set; }
            /// <summary>
            /// Null only when the live position was not finite and no finite route distance sample
            /// could be recovered.
            /// </summary>
            public double? LastRoutePositionMeters { get; set; }
            public IReadOnlyList<Pause> Pauses { get; set; }
            public IReadOnlyList<Lap> Laps { get; set; }
            public IReadOnlyList<FlyByRiderInfo> FlyByRiders { get; set; }
            public ISensorSetSnapshot SensorSetSnapshot { get; set; }
            public bool RealityLevelModified { get; set; }
            public bool RouteDistanceModified { get; set; }
            public double? GroupRidePowerSavingPercentage { get; set; }
        }
    }
}
