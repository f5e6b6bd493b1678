/*
 * Creates and tracks training sessions of several kinds, each wrapping a rider. Every rider's
 * settings are assembled from the user profile and zones, the device set, a gender-based FTP
 * estimator, a new career session and the current avatar's bike properties. Each created training
 * is added to a list and subscribed to StateChanged. A state change removes a finished training
 * and then checks that no more than one training is in progress. ClearAllTrainings finishes every
 * registered training, and trainings whose Finish returns false are dropped directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Career;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.Backend.Workout.Model;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training
{
    public class TrainingManager
    {
        /// <summary>
        /// Holds each created training until it is removed; insertion order decides which training
        /// GetTraining returns first.
        /// </summary>
        private readonly List<ITraining> trainings = new List<ITraining>();

        private readonly IUserProfileManager userProfileManager;
        private readonly DeviceSetManager deviceSetManager;
        private readonly CareerManager careerManager;
        private readonly IUserAvatarManager userAvatarManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IAppSettingsManager appSettingsManager;

        public TrainingManager(IUserProfileManager userProfileManager,
            DeviceSetManager deviceSetManager,
            CareerManager careerManager,
            IUserAvatarManager userAvatarManager,
            IAssetInstanceManager assetInstanceManager,
            IUserSettingsManager userSettingsManager,
            IFeatureFlagManager featureFlagManager,
            IAppSettingsManager appSettingsManager = null)
        {
            // Every dependency except appSettingsManager is required and fails fast here;
            // appSettingsManager may stay null.
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.careerManager = careerManager ?? throw new ArgumentNullException(nameof(careerManager));
            this.userAvatarManager = userAvatarManager ?? throw new ArgumentNullException(nameof(userAvatarManager));
            this.assetInstanceManager = assetInstanceManager ?? throw new ArgumentNullException(nameof(assetInstanceManager));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
            this.appSettingsManager = appSettingsManager;
        }

        /// <summary>
        /// Fixed at false, so route, race and group-ride trainings are always created with
        /// UnrestrictedTeleport off.
        /// </summary>
        private bool IsUnrestrictedTeleportEnabled => false;
        /// <summary>
        /// Missing remote settings or a null flag both count as false.
        /// </summary>
        private bool SaveWarmupAndCooldownActivity => userSettingsManager.GetRemoteSettings()?.SaveWarmupAndCooldownActivity ?? false;

        public IReadOnlyList<ITraining> Trainings => trainings;

        /// <summary>
        /// True when any registered RaceTraining reports InProgress.
        /// </summary>
        public bool IsRaceInProgress => GetTraining<RaceTraining>(training => training.InProgress) != null;

        public WarmupTraining CreateWarmUpTraining(RouteDetail route, Trajectory trajectory, Guid sessionId)
        {
            // Career experience is gathered during warm-up only when the remote setting allows it;
            // cool-down follows the same rule.
            var training = new WarmupTraining(new FreeRideRider(
                CreateRiderSettings<FreeRideRiderSettings>(trajectory, s => { s.ShouldAccumulateCareerExperience = SaveWarmupAndCooldownActivity; })), route, sessionId);
            AddTraining(training);
            return training;
        }

        public CooldownTraining CreateCoolDownTraining(RouteDetail route, Trajectory trajectory, Guid sessionId)
        {
            var training = new CooldownTraining(new FreeRideRider(
                CreateRiderSettings<FreeRideRiderSettings>(trajectory, s => { s.ShouldAccumulateCareerExperience = SaveWarmupAndCooldownActivity; })), route, sessionId);
            AddTraining(training);
            return training;
        }

        public RouteTraining CreateRouteTraining(RouteDetail route, Trajectory trajectory, ActivityTrainingType activityTrainingType, Guid sessionId)
        {
            // Route, race and group-ride trainings use RouteRider, while the warm-up, cool-down
            // and control-workout trainings use FreeRideRider.
            var training = new RouteTraining(new RouteRider(CreateRiderSettings<BaseRouteRiderSettings>(trajectory)), sessionId, route, activityTrainingType)
            {
                UnrestrictedTeleport = IsUnrestrictedTeleportEnabled
            };
            AddTraining(training);
            return training;
        }

        public RaceTraining CreateOnlineRaceTraining(RouteDetail route, Trajectory trajectory, EventRaceDetail eventData, Guid sessionId)
        {
            // The event's forced male and female preset ids are set on the rider settings before
            // the avatar setup is assigned.
            var training = new RaceTraining(new RouteRider(CreateRiderSettings<BaseRouteRiderSettings>(trajectory, riderSettings =>
            {
                riderSettings.ForceMalePresetId = eventData.ForcePresetMaleId;
                riderSettings.ForceFemalePresetId = eventData.ForcePresetFemaleId;
            })), sessionId, route, eventData)
            {
                UnrestrictedTeleport = IsUnrestrictedTeleportEnabled
            };
            AddTraining(training);
            return training;
        }

        public GroupRideTraining CreateGroupRideTraining(RouteDetail route, Trajectory trajectory, EventGroupRideDetail eventData, Guid sessionId)
        {
            var training = new GroupRideTraining(new RouteRider(CreateRiderSettings<BaseRouteRiderSettings>(trajectory, riderSettings =>
            {
                riderSettings.ForceMalePresetId = eventData.ForcePresetMaleId;
                riderSettings.ForceFemalePresetId = eventData.ForcePresetFemaleId;
            })), sessionId, route, eventData)
            {
                UnrestrictedTeleport = IsUnrestrictedTeleportEnabled
            };
            AddTraining(training);
            return training;
        }

        public WorkoutTraining CreateWorkoutTraining(WorkoutDetail workout, RouteDetail route, Trajectory trajectory, Guid sessionId)
        {
            var rider = new WorkoutRider(
                CreateRiderSettings<WorkoutRiderSettings>(trajectory, s => { s.WorkoutData = workout; }));

            var userSettings = userSettingsManager.GetLocalSettings();
            // Athlete info is passed only when the feature flag is on (default off); null local
            // settings also give null.
            var athleteDataModel = featureFlagManager.GetBool(FeatureFlag.AthleteSnapshotCCA, false)
                ? userSettings?.ValvoLiaAthleteInfo
                : null;

            var training = new WorkoutTraining(rider, route, sessionId, athleteDataModel, featureFlagManager);
            AddTraining(training);
            return training;
        }

        public PowerControlWorkoutTraining CreatePowerControlWorkoutTraining(RouteDetail route, Trajectory trajectory, double targetPower, Guid sessionId)
        {
            var rider = new FreeRideRider(
                CreateRiderSettings<FreeRideRiderSettings>(trajectory, s =>
                {
                    // Power and slope control trainings share FreeRideRiderSettings and differ
                    // only in TargetValue and ControlWorkoutType.
                    s.TargetValue = targetPower;
                    s.ControlWorkoutType = ControlWorkoutType.Power;
                }));

            var training = new PowerControlWorkoutTraining(rider, route, sessionId);
            AddTraining(training);
            return training;
        }

        public SlopeControlWorkoutTraining CreateSlopeControlWorkoutTraining(RouteDetail route, Trajectory trajectory, double targetSlope, Guid sessionId)
        {
            var rider = new FreeRideRider(
                CreateRiderSettings<FreeRideRiderSettings>(trajectory, s =>
                {
                    s.TargetValue = targetSlope;
                    s.ControlWorkoutType = ControlWorkoutType.Slope;
                }));

            var training = new SlopeControlWorkoutTraining(rider, route, sessionId);
            AddTraining(training);
            return training;
        }

        /// <summary>
        /// Returns the first training, in insertion order, that is of type T and satisfies match.
        /// It returns default (null for reference types) when there is none.
        /// </summary>
        public T GetTraining<T>(Predicate<T> match = null) where T : ITraining
        {
            foreach (var training in trainings)
            {
                if (training is T tTraining && (match == null || match(tTraining)))
                {
                    return tTraining;
                }
            }

            return default;
        }

        /// <summary>
        /// Always returns a new list, which is empty when nothing matches, so callers may modify it
        /// freely.
        /// </summary>
        public List<T> GetTrainings<T>(Predicate<T> match = null) where T : ITraining
        {
            var result = new List<T>();
            foreach (var training in trainings)
            {
                if (training is T tTraining && (match == null || match(tTraining)))
                {
                    result.Add(tTraining);
                }
            }

            return result;
        }

        public void ClearAllTrainings()
        {
            // Iterates a snapshot because RemoveTraining changes trainings while the loop runs;
            // enumerating the live list would throw.
            var existingTrainings = trainings.ToList();
            if (existingTrainings.Count == 0)
            {
                return;
            }

            // Several trainings can share one session id, so duplicates are collapsed for the log
            // entry.
            var sessionIds = existingTrainings
                .Select(t => t.TrainingSessionId)
                .Distinct()
                .ToArray();
            Log.Info("Clearing training sessions [Sessions: {@Sessions}]", sessionIds);

            foreach (var training in existingTrainings)
            {
                // A training whose Finish returns false is removed here. Otherwise it stays
                // registered until OnTrainingStateChanged sees it as finished.
                if (!training.Finish(true))
                {
                    RemoveTraining(training);
                }
            }
        }

        /// <summary>
        /// The handler is attached before the training is listed. Nothing prevents adding the same
        /// instance twice, which would list it twice and attach the handler twice. Adding does not
        /// run CheckRunningTrainingsCount.
        /// </summary>
        private void AddTraining(ITraining training)
        {
            training.StateChanged += OnTrainingStateChanged;
            trainings.Add(training);
        }

        /// <summary>
        /// Detaches the handler only when the training was actually in the list. The removal is
        /// logged in every case, and callers ignore the returned flag.
        /// </summary>
        private bool RemoveTraining(ITraining training)
        {
            var found = trainings.Remove(training);
            if (found)
            {
                training.StateChanged -= OnTrainingStateChanged;
            }

            Log.Info("Training was removed [SessionId: {SessionId}, Type: {TrainingType}]", training.TrainingSessionId, training.TrainingType);

            return found;
        }

        private void OnTrainingStateChanged(ITraining training)
        {
            // Removal happens before the count so that a finished training is no longer in the
            // list being counted.
            if (training.IsFinished)
            {
                RemoveTraining(training);
            }

            CheckRunningTrainingsCount();
        }

        /// <summary>
        /// With two trainings reporting InProgress the count is 2, so their types are logged and an
        /// exception is thrown. The exception propagates to whatever raised StateChanged.
        /// </summary>
        private void CheckRunningTrainingsCount()
        {
            var runningTrainingsCount = trainings.Count(t => t.InProgress);
            if (runningTrainingsCount <= 1)
            {
                return;
            }

            Log.Error("{Messsage} - [Count: {Count}, Types: {Types}]", "More than one running training.", runningTrainingsCount,
                string.Join(",", trainings.Where(t => t.InProgress).Select(t => t.GetType().ToString())));
            throw new Exception("More than one running training.");
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Builds settings common to every rider and runs setUpAction last, so the caller can
        /// override any default. FtpEstimator is null for genders other than Male or Female. Each
        /// call starts a new career session.
        /// </summary>
        private T CreateRiderSettings<T>(Action<T> setUpAction = null) where T : RealRiderSettings, new()
        {
            var userProfile = userProfileManager.GetUser();
            var userZones = userProfileManager.GetUserZones();

            var settings = new T
            {
                Weight = userProfile.Weight,
                UserData = userProfile,
                Zones = userZones,
                DeviceSetManager = deviceSetManager,
                FtpEstimator = FtpEstimator.CreateDefaultEstimator(userProfile.Gender),
                CareerTrainingSession = careerManager.CreateSession(),
                BikePhysicalModelProperties = userAvatarManager.GetCurrentUserAvatarSetup().GetBikePropertiesFromSetup(assetInstanceManager)
            };

            setUpAction?.Invoke(settings);

            return settings;
        }

        /// <summary>
        /// Route is set through the base overload. The caller's action runs before AvatarSetup and
        /// BikePhysicalModelProperties are assigned, so it cannot override those two. Bike
        /// properties are recomputed from the same avatar setup stored in AvatarSetup, replacing
        /// the value the base overload computed.
        /// </summary>
        private T CreateRiderSettings<T>(Trajectory trajectory, Action<T> setUpAction = null) where T : BaseRouteRiderSettings, new()
        {
            var settings = CreateRiderSettings<T>(s => { s.Route = trajectory; });

            var avatarSetup = userAvatarManager.GetCurrentUserAvatarSetup();
            setUpAction?.Invoke(settings);

            settings.AvatarSetup = avatarSetup;
            settings.BikePhysicalModelProperties = avatarSetup.GetBikePropertiesFromSetup(assetInstanceManager);

            return settings;
        }
    }
}
