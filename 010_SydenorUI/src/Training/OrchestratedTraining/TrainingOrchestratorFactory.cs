/*
 * Builds the full set of orchestrated controllers for one training screen session and collects
 * them in a TrainingOrchestratorControllerBundle. The screen settings select the spectator,
 * workout or route path. Each path constructs its controllers in dependency order, passes earlier
 * controllers into later ones, and wires them together through event subscriptions and input
 * handler registration. TryCreate helpers return null when a controller does not apply to the
 * settings, and those nulls are skipped when the bundle is filled. TryAddController sorts each
 * controller into the bundle's updatable, preparable, endable and disposable lists according to
 * the interfaces it implements, and rejects a second controller of the same runtime type. The
 * order in which a path enqueues and adds controllers therefore sets the order of the bundle's
 * queue and lists.
 */
using Sydenor.Backend.ProgressReport;
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Loggers;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.AnalyticsNew.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.WorkoutTutorial;
using Sydenor.UI.Snapshots;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.Training.TestRiders;
using Sydenor.UI.Workout.Training;
using PeldaRia.Analytics;
using PeldaRia.Configurations;
using PeldaRia.GeoMaths;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    /// <summary>
    /// Holds only injected services and one NetworkControllerFactory, all readonly. It keeps no
    /// reference to the bundles or controllers it builds. Each CreateTrainingBundle call fills a
    /// new bundle, so one factory instance can serve successive sessions.
    /// </summary>
    public class TrainingOrchestratorFactory
    {
        private readonly TrainingManager trainingManager;
        private readonly IUserSettingsManager userSettingsManager; 
        private readonly DeviceSetManager deviceSetManager;
        private readonly CareerManager careerManager;
        private readonly ITrainingActivityFactory trainingActivityFactory;
        private readonly IActivityManager activityManager;
        /// <summary>
        /// Assigned from the parameters' DelayedActivityManager. GetActivityManager uses it instead
        /// of activityManager when the remote settings turn on the perceived-effort survey.
        /// </summary>
        private readonly IActivityManager perceivedEffortActivityManager;
        private readonly IProgressReportCollector progressReportCollector;
        private readonly IEventAggregator messenger;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly IRouteManager routeManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IRouteVideoSelector routeVideoSelector;
        private readonly IMpLogger mpLogger;
        private readonly IMetricManager metricManager;
        private readonly IAnalyticEventManager analyticEventManager;
        private readonly ILoggingManager loggingManager;
        private readonly IServerDateTimeProvider serverDateTimeProvider;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly KudosManager kudosManager;
        private readonly RouteVideoManager routeVideoManager;
        private readonly AppSettingsManager appSettingsManager;
        private readonly ITrainingFrameRateMonitoring trainingFrameRateMonitoring;
        private readonly ReverseTrialManager reverseTrialManager;
        private readonly ISnapshotManager snapshotManager;
        private readonly ITakeSnapshotsManager takeSnapshotsManager;
        private readonly IBuildConfig buildConfig;
        private readonly IPerformanceAnalyticsManager performanceAnalyticsManager;
        private readonly ITrainingAnalyticsManager trainingAnalyticsManager;
        private readonly IRideScreenCustomizationManager customizationManager;
        private readonly IRideWorkoutTutorialManager rideWorkoutTutorialManager;
        /// <summary>
        /// Not injected: the constructor builds it from four of the injected services. Every
        /// network controller this class creates comes from it, whether for a route ride, a workout
        /// or a spectator session.
        /// </summary>
        private readonly NetworkControllerFactory networkControllerFactory;
        private readonly IUserProfileManager userProfileManager;

        /// <summary>
        /// Copies each service from the parameter object into a readonly field, exactly as given. A
        /// service that arrives null causes a failure only later, when a path that dereferences it
        /// actually runs.
        /// </summary>
        public TrainingOrchestratorFactory(TrainingOrchestratorFactoryParams factoryParams)
        {
            this.trainingManager = factoryParams.TrainingManager;
            this.userSettingsManager = factoryParams.UserSettingsManager;
            this.deviceSetManager = factoryParams.DeviceSetManager;
            this.careerManager = factoryParams.CareerManager;
            this.trainingActivityFactory = factoryParams.TrainingActivityFactory;
            this.activityManager = factoryParams.ActivityManager;
            this.perceivedEffortActivityManager = factoryParams.DelayedActivityManager;
            this.progressReportCollector = factoryParams.ProgressReportCollector;
            this.messenger = factoryParams.Messenger;
            this.signalRAppStateProvider = factoryParams.SignalRAppStateProvider;
            this.routeManager = factoryParams.RouteManager;
            this.featureFlagManager = factoryParams.FeatureFlagManager;
            this.routeVideoSelector = factoryParams.RouteVideoSelector;
            this.mpLogger = factoryParams.MpLogger;
            this.metricManager = factoryParams.MetricManager;
            this.analyticEventManager = factoryParams.AnalyticEventManager;
            this.loggingManager = factoryParams.LoggingManager;
            this.serverDateTimeProvider = factoryParams.ServerDateTimeProvider;
            this.assetInstanceManager = factoryParams.AssetInstanceManager;
            this.avatarInfoManager = factoryParams.AvatarInfoManager;
            this.kudosManager = factoryParams.KudosManager;
            this.routeVideoManager = factoryParams.RouteVideoManager;
            this.appSettingsManager = factoryParams.AppSettingsManager;
            this.trainingFrameRateMonitoring = factoryParams.TrainingFrameRateMonitoring;
            this.reverseTrialManager = factoryParams.ReverseTrialManager;
            this.snapshotManager = factoryParams.SnapshotManager;
            this.takeSnapshotsManager = factoryParams.TakeSnapshotsManager;
            this.buildConfig = factoryParams.BuildConfig;
            this.performanceAnalyticsManager = factoryParams.PerformanceAnalyticsManager;
            this.trainingAnalyticsManager = factoryParams.TrainingAnalyticsManager;
            this.customizationManager = factoryParams.CustomizationManager;
            this.rideWorkoutTutorialManager = factoryParams.RideWorkoutTutorialManager;
            this.userProfileManager = factoryParams.UserProfileManager;

            // Must stay after the assignments of messenger, mpLogger, metricManager and
            // serverDateTimeProvider, because it reads those fields. Moving it above them would
            // hand nulls to the network factory.
            networkControllerFactory = new NetworkControllerFactory(messenger, mpLogger, metricManager,
                serverDateTimeProvider);
        }

        /// <summary>
        /// Reads the remote settings on every call, so each bundle uses the manager in effect when
        /// that bundle is built. With ShowPerceivedEffortSurvey false it returns the plain
        /// activityManager; with true it returns the delayed manager. The workout path and the
        /// route path both call it once and give the result to their upload controller.
        /// </summary>
        private IActivityManager GetActivityManager()
        {
            if (!userSettingsManager.GetRemoteSettings().ShowPerceivedEffortSurvey)
                return activityManager;

            return perceivedEffortActivityManager;
        }

        /// <summary>
        /// Entry point, and the checks run in a fixed order. Spectator settings take the spectator
        /// path even if IsWorkout() would also be true. Workout settings come next. All other
        /// settings fall through to the route path. The empty bundle created here is filled in
        /// place by the chosen path and then returned.
        /// </summary>
        public TrainingOrchestratorControllerBundle CreateTrainingBundle(TrainingScreenSettings settings)
        {
            var bundle = new TrainingOrchestratorControllerBundle();

            if (settings.IsSpectator)
                return TryCreateSpectatorBundle(settings, bundle);

            if (settings.IsWorkout())
                return CreateWorkoutTrainingBundle(settings, bundle);

            return CreateRouteTrainingBundle(settings, bundle);
        }

        #region Spectator Bundle

        /// <summary>
        /// Builds a watch-only session. The property pattern fails both when Route is null and when
        /// its IsVideoRoute is false. Either case throws TrainingStartException with
        /// RouteNotWatchable before any controller is constructed, so no partial set of controllers
        /// is left behind.
        /// </summary>
        private TrainingOrchestratorControllerBundle TryCreateSpectatorBundle(TrainingScreenSettings settings,
            TrainingOrchestratorControllerBundle bundle)
        {
            if (settings.Route is not { IsVideoRoute: true })
                throw new TrainingStartException(TrainingStartFailureReason.RouteNotWatchable);

            // The trajectory is computed once and shared by the spectator controller, the AR
            // controller and the spectator network controller, so all three work from the same
            // route geometry.
            var routeTrajectory = RouteUtils.TrajectoryForRoute(settings.Route);

            var spectatorController = new SpectatorOrchestratedController(
                settings,
                routeTrajectory,
                avatarInfoManager,
                assetInstanceManager,
                userSettingsManager,
                serverDateTimeProvider
            );

            // The update resolver wraps the spectator controller. It must exist before AR, because
            // TryCreateArController reads its UpdateResolver and registers the AR riders on it.
            var updateResolverController = new SpectatorUpdateResolverOrchestratedController(spectatorController,
                settings, featureFlagManager);

            // Runs once both spectator controllers exist, and before the video, AR, network and
            // comp app controllers are built from them.
            spectatorController.InitVirtualLeader();
            
            // No main rider is passed, so the video's Rider stays null in spectator mode. The
            // helper tests settings.IsVideoRoute rather than the route's own flag checked above,
            // which is why later steps read videoController?.Video instead of assuming a video
            // exists.
            var videoController = TryCreateRouteVideoController(settings);
            
            var arController = TryCreateArController(
                settings,
                routeTrajectory,
                updateResolverController,
                videoController?.Video);

            // Joins the spectator state to the video and AR controllers. It receives both as they
            // are, including null when either helper declined.
            var spectatorVideoController =
                new SpectatorVideoOrchestratedController(settings, spectatorController, videoController, arController);

            // No training is passed, so no rider gets a braking controller attached. The returned
            // object serves here as the route max-speed provider for the spectator network
            // controller, and it is null unless both AR and video exist.
            var brakingController = TryCreateBrakingController(settings, arController: arController, videoController: videoController);
            // The current user's id from the profile manager is passed as the client id for the
            // spectator network connection. The event finish is derived from the route inside
            // CreateSpectatorNetworkController.
            var spectatorNetworkController = CreateSpectatorNetworkController(
                settings,
                spectatorController,
                routeTrajectory,
                brakingController,
                userProfileManager.GetUser().FirebaseUid);

            // Analytics are always created in this path. They get the video when there is one and
            // no training.
            var analyticsController = CreateAnalyticsController(settings, videoController?.Video);
            // Null without AR. The Spectator mode type separates these panorama analytics from the
            // Training ones recorded by the route path.
            var panoramaController = TryCreatePanoramaAnalyticsController(settings, arController,
                AnalyticPanoramaModeType.Spectator);
            var compAppSpectatorController =
                CreateCompAppSpectatorController(spectatorController, updateResolverController);
            
            // No training is passed, so the chat controller receives null for its training
            // argument.
            var rideChat = TryCreateRideChatController(settings);

            // Add order fixes the order of each bundle list: the spectator controller comes first
            // and ride chat last. Nulls from the TryCreate helpers are dropped inside
            // TryAddController.
            TryAddController(spectatorController, bundle);
            TryAddController(updateResolverController, bundle);
            TryAddController(videoController, bundle);
            TryAddController(arController, bundle);
            TryAddController(spectatorVideoController, bundle);
            TryAddController(spectatorNetworkController, bundle);
            TryAddController(analyticsController, bundle);
            TryAddController(panoramaController, bundle);
            TryAddController(compAppSpectatorController, bundle);
            TryAddController(rideChat, bundle);

            return bundle;
        }

        #endregion

        #region Workout Bundle

        /// <summary>
        /// Builds a workout session, which can be a structured workout or a power or slope control
        /// workout. Compared with the route path it has no warm-up, cooldown, countdown, pre-start,
        /// end, map, event or rider-bot controllers. Its only queued updatables are autostart and
        /// training start.
        /// </summary>
        private TrainingOrchestratorControllerBundle CreateWorkoutTrainingBundle(TrainingScreenSettings settings,
            TrainingOrchestratorControllerBundle bundle)
        {
            // Workouts still run on a route. The trajectory feeds the workout training, the AR
            // controller and the workout network controller.
            var trajectory = RouteUtils.TrajectoryForRoute(settings.Route);

            // Created first because later steps depend on them. Snapshots and kudos register
            // handlers on the input controller, and CreateWorkoutTrainingController registers the
            // training with the career session controller.
            var inputController = new InputOrchestratedController();
            var trainingCareerSessionController = new TrainingCareerSessionOrchestratedController();

            // Nearly every later step reads workoutTrainingController.Training, so the training
            // controller has to be created before them.
            var workoutTrainingController =
                CreateWorkoutTrainingController(settings, trajectory, trainingCareerSessionController);

            var updateResolverController = new TrainingUpdateResolverOrchestratedController(
                workoutTrainingController.Training,
                settings,
                featureFlagManager);

            // This local shadows the field of the same name. From here on the method uses the
            // manager chosen by the remote perceived-effort setting.
            var activityManager = GetActivityManager();
            var activityUploadController = new ActivityUploadOrchestratedController(trainingActivityFactory,
                careerManager, activityManager, progressReportCollector, settings.RideSessionId);
            // The backup controller is initialised inside the helper. Monitoring starts only when
            // the Training state arrives, through AddTrainingControllerListeners.
            var activityBackupController = CreateActivityBackupController();

            // Enqueued after the autostart controller below. When autostart exists, it gets its
            // place in the queue before the start controller.
            var workoutStartController = new TrainingStartOrchestratedController(workoutTrainingController);

            // The workout's main rider is assigned to the video. On a non-video route the
            // controller is null, and every later step that reads videoController?.Video receives
            // null.
            var videoController = TryCreateRouteVideoController(settings, workoutTrainingController.Training.MainRider);
            var arController =
                TryCreateArController(settings, trajectory, updateResolverController, videoController?.Video);

            // A motion checker is always built for workouts. Autostart and auto-pause both read
            // its MotionChecker, so it must exist before them.
            var motionCheckerController =
                CreateMotionCheckerController(settings, workoutTrainingController.Training.MainRider);
            var autostartController = TryCreateAutostartController(settings, workoutTrainingController,
                motionCheckerController.MotionChecker);
            var autoPauseResumeController =
                TryCreateAutoPauseResumeController(settings, workoutTrainingController, motionCheckerController);
            // Null unless the activity type is Workout or WorkoutFtpTest and the training is a
            // WorkoutTraining. The ?. on the next call passes null to the FTP test helper in that
            // case, and the helper then declines.
            var workoutEffortController =
                TryCreateWorkoutEffortController(settings, workoutTrainingController.Training);
            var workoutFtpTestController = TryCreateFtpTestController(settings, workoutTrainingController,
                workoutEffortController?.Controller);
            // Declined for control workouts and for FTP tests.
            var workoutTutorialController =
                TryCreateWorkoutTutorialController(settings, workoutTrainingController.Training);

            // Snapshots get the upload controller, register a take-snapshot handler on
            // inputController and receive the AR controller. Ride alerts and the comp app
            // controller are then given this snapshots controller.
            var snapshotsController = CreateSnapshotsController(
                settings,
                workoutTrainingController.Training,
                activityUploadController,
                inputController,
                arController
            );
            var rideAlertController =
                CreateRideAlertController(snapshotsController, workoutTrainingController.Training.TrainingSessionId,
                    arController);
            // Returns null unless the reverse trial is in its free-meters state and the training
            // implements IRealRiderTraining<BaseRouteRider>.
            var reverseTrialController = TryCreateReverseTrialController(settings, workoutTrainingController.Training);
            var rideChatController = TryCreateRideChatController(settings, workoutTrainingController.Training);
            var draftingController =
                TryCreateDraftingController(settings, workoutTrainingController.Training, arController);
            // workoutEffortController is passed as is and may be null for control workouts.
            var workoutCompAppController = CreateWorkoutCompAppController(workoutTrainingController,
                updateResolverController, snapshotsController, workoutEffortController);
            var cameraClearController = TryCreateCameraClearController(settings);
            // When both AR and video exist, the braking controller is attached to the workout's
            // main rider if that rider is a BaseRouteRider. The same object is then the max-speed
            // provider for the workout network controller.
            var brakingController =
                TryCreateBrakingController(settings, workoutTrainingController.Training, arController, videoController);
            // Null when the settings do not allow multiplayer or carry no server info. The kudos
            // and training analytics controllers below accept that null.
            var workoutNetworkController =
                TryCreateWorkoutNetworkController(settings, workoutTrainingController, brakingController, trajectory);
            var kudosController = CreateKudosController(inputController, workoutNetworkController);
            var routeTestRidersController =
                TryCreateTestRidersController(settings, workoutTrainingController.Training, arController);
            // Uses settings.Route.Id, whereas the route path uses RouteTraining.RouteId. Either
            // way the controller is null without video or with performance test mode None.
            var performanceTestController =
                TryCreatePerformanceTestController(settings.Route.Id, videoController);
            var analyticsController = CreateAnalyticsController(settings, videoController?.Video,
                workoutTrainingController.Training);
            // Never null here, because the workout training controller always exists.
            var trainingAnalyticsController =
                TryCreateTrainingAnalyticsController(settings, workoutTrainingController, workoutNetworkController);

            // Events are hooked up after all controllers exist. The handlers capture the AR
            // controller, which may be null and is used through ?. inside them.
            AddTrainingControllerListeners(
                workoutTrainingController,
                motionCheckerController,
                activityUploadController,
                activityBackupController,
                arController,
                videoController
            );

            // Queue order is autostart then start. When autostart is null, because the session is
            // competitive, only the start controller is queued.
            TryEnqueueUpdatableController(autostartController, bundle);
            TryEnqueueUpdatableController(workoutStartController, bundle);

            // Every controller goes through TryAddController, which throws on a second controller
            // of the same runtime type. The autostart and start controllers are only queued above,
            // not added here. The input controller is added last.
            TryAddController(trainingCareerSessionController, bundle);
            TryAddController(workoutTrainingController, bundle);
            TryAddController(updateResolverController, bundle);
            TryAddController(activityUploadController, bundle);
            TryAddController(activityBackupController, bundle);
            TryAddController(videoController, bundle);
            TryAddController(arController, bundle);
            TryAddController(motionCheckerController, bundle);
            TryAddController(autoPauseResumeController, bundle);
            TryAddController(workoutEffortController, bundle);
            TryAddController(workoutFtpTestController, bundle);
            TryAddController(workoutTutorialController, bundle);
            TryAddController(snapshotsController, bundle);
            TryAddController(rideAlertController, bundle);
            TryAddController(reverseTrialController, bundle);
            TryAddController(rideChatController, bundle);
            TryAddController(draftingController, bundle);
            TryAddController(kudosController, bundle);
            TryAddController(workoutCompAppController, bundle);
            TryAddController(cameraClearController, bundle);
            TryAddController(brakingController, bundle);
            TryAddController(workoutNetworkController, bundle);
            TryAddController(routeTestRidersController, bundle);
            TryAddController(performanceTestController, bundle);
            TryAddController(analyticsController, bundle);
            TryAddController(trainingAnalyticsController, bundle);
            TryAddController(inputController, bundle);

            return bundle;
        }

        #endregion

        #region Route Bundle

        /// <summary>
        /// Builds a route ride, the fallback for any settings that are neither spectator nor
        /// workout. Beyond the workout path it adds pre-start, warm-up, countdown, end, cooldown,
        /// session-end and max-time phases, a map, bot and virtual riders, segments, climbs, event
        /// finish, teleport and background-pause controllers. It also starts the virtual leader
        /// setup asynchronously.
        /// </summary>
        private TrainingOrchestratorControllerBundle CreateRouteTrainingBundle(TrainingScreenSettings settings,
            TrainingOrchestratorControllerBundle bundle)
        {
            var trajectory = RouteUtils.TrajectoryForRoute(settings.Route);

            var inputController = new InputOrchestratedController();
            var trainingCareerSessionController = new TrainingCareerSessionOrchestratedController();

            // The route training controller holds three trainings: WarmUpTraining, RouteTraining
            // and CooldownTraining. The helper registers all three with the career session
            // controller and registers the controller as the create-lap handler on
            // inputController.
            var routeTrainingController = CreateRouteTrainingController(settings, trajectory,
                trainingCareerSessionController, inputController);

            // For a route ride the main rider must be a RealRider. Otherwise
            // CreateMotionCheckerController throws ArgumentException and no bundle is returned.
            var motionCheckerController =
                CreateMotionCheckerController(settings, routeTrainingController.RouteTraining.MainRider);

            var updateResolverController = new TrainingUpdateResolverOrchestratedController(
                routeTrainingController.RouteTraining,
                settings,
                featureFlagManager);
            // Teleport works on the route training controller. The comp app controller below
            // receives it.
            var teleportController = new TeleportOrchestratedController(routeTrainingController, settings);

            var trainingPreStartController = new TrainingPreStartOrchestratedController();
            var trainingStartController = new TrainingStartOrchestratedController(routeTrainingController);

            // End and session-end are separate controllers, and both are queued. The session-end
            // controller is also handed to the max-time controller, which gets the limit
            // AppConfig.MaxTrainingDurationInHours.
            var trainingEndController = new TrainingEndOrchestratedController(routeTrainingController);
            var trainingSessionEndController = new TrainingSessionEndOrchestratedController(routeTrainingController);
            var activityManager = GetActivityManager();

            var activityUploadController = new ActivityUploadOrchestratedController(trainingActivityFactory,
                careerManager, activityManager, progressReportCollector, settings.RideSessionId);
            var activityBackupController = CreateActivityBackupController();
            var videoDownloadsPauseResumeController = new VideoDownloadsPauseResumeOrchestratedController(routeVideoManager);
            var trainingMaxTimeController = new Sydenor.Backend.Training.OrchestratedTraining.Controllers.TrainingMaxTimeOrchestratedController(routeTrainingController, trainingSessionEndController,
                AppConfig.MaxTrainingDurationInHours);
            var routeVideoController = TryCreateRouteVideoController(settings, routeTrainingController.RouteTraining.MainRider);
            // Uses the video from routeVideoController, which already has the route's main rider
            // assigned. Without a video both are null.
            var arController = TryCreateArController(settings, trajectory, updateResolverController, routeVideoController?.Video);
            // No map is created for video routes or in focus mode.
            var mapController = TryCreateMapController(settings, routeTrainingController.RouteTraining);
            var snapshotsController = CreateSnapshotsController(
                settings,
                routeTrainingController.RouteTraining,
                activityUploadController,
                inputController,
                arController
            );
            var brakingController =
                TryCreateBrakingController(settings, routeTrainingController.RouteTraining, arController, routeVideoController);
            var draftingController = TryCreateDraftingController(settings, routeTrainingController.RouteTraining, arController);
            // Created before the network controller because the network factory reads its
            // EventFinish, and the network controller is then set back on it. The controller
            // exists only when RouteTraining is an EventTraining.
            var eventFinishController =
                TryCreateEventFinishController(settings, routeTrainingController);

            // brakingController goes in as the max-speed provider and may be null when AR or video
            // is missing. The result itself is null for tutorials, for SectorVirtualRollerSport
            // trainings and when no multiplayer server info is set.
            var routeNetworkController = TryCreateRouteNetworkController(
                settings,
                routeTrainingController,
                trainingEndController,
                brakingController,
                trajectory,
                eventFinishController);

            // The countdown exists only when settings.CanCountdown() holds. The warm-up event and
            // comp app controllers receive it and may therefore receive null.
            var countdownController = TryCreateCountdownController(settings);
            // Plain warm-up needs warm-up enabled and a non-competitive session, while warm-up
            // event needs a competitive session. So at most one of the two is non-null and queued.
            var warmUpController = TryCreateWarmUpController(settings, routeTrainingController);
            var warmUpEventController = TryCreateWarmUpEventController(settings, routeTrainingController,
                routeNetworkController, countdownController);
            var cooldownController = TryCreateCooldownController(settings, routeTrainingController);

            // Passing warmUpController turns off autostart whenever a warm-up exists. A
            // non-competitive ride with warm-up enabled gets warm-up and no autostart. The same
            // ride with warm-up disabled gets autostart. A competitive ride gets neither.
            var autostartController = TryCreateAutostartController(settings, routeTrainingController,
                motionCheckerController.MotionChecker, warmUpController);
            var autoPauseResumeController = TryCreateAutoPauseResumeController(
                settings,
                routeTrainingController,
                motionCheckerController);
            // Created before the ghost and pace-partner controllers, because either of them is
            // suppressed when a performance test controller exists.
            var performanceTestController =
                TryCreatePerformanceTestController(
                    routeTrainingController.RouteTraining.RouteId,
                    routeVideoController);
            // Also declined when local settings carry a performance test mode even though no test
            // controller was created. That happens on a non-video route or after a failed Init.
            var ghostRidersController = TryCreateGhostRidersController(
                settings,
                routeTrainingController,
                arController,
                performanceTestController);
            var pacePartnerRidersController = TryCreatePacePartnerRidersController(
                settings,
                routeTrainingController.RouteTraining,
                arController,
                performanceTestController);
            // Only for the Tutorial activity type.
            var tutorialRidersController =
                TryCreateTutorialRidersController(settings, routeTrainingController.RouteTraining);
            var routeTestRidersController = TryCreateTestRidersController(settings,
                routeTrainingController.RouteTraining, arController);
            // The helper wires the segments into AR and into the update resolver. The data
            // provider below takes the result, which is null when there are no segments.
            var routeSegmentsController = TryCreateRouteSegmentsController(
                settings,
                routeTrainingController.RouteTraining,
                arController,
                updateResolverController,
                snapshotsController
            );

            var routeClimbsController = TryCreateRouteClimbsController( 
                settings,
                routeTrainingController.RouteTraining);
            // Always created, with the segments controller when one exists.
            var trainingAsyncDataProviderController = CreateTrainingAsyncDataProviderController(
                settings,
                routeSegmentsController
            );

            // routeNetworkController may be null, in which case the kudos controller has no
            // network link.
            var kudosController = CreateKudosController(inputController, routeNetworkController);

            var reverseTrialController = TryCreateReverseTrialController(settings, routeTrainingController.RouteTraining);
            // The alert controller receives the route training's session id, the AR controller
            // itself (not its inner controller) and the snapshots controller.
            var rideAlertController = CreateRideAlertController(snapshotsController,
                routeTrainingController.RouteTraining.TrainingSessionId, arController);
            var analyticsController = CreateAnalyticsController(settings, routeVideoController?.Video, routeTrainingController.RouteTraining);
            var panoramaAnalyticsController = TryCreatePanoramaAnalyticsController(settings, arController,
                AnalyticPanoramaModeType.Training);
            var trainingAnalyticsController = TryCreateTrainingAnalyticsController(settings, routeTrainingController, routeNetworkController);
            // Takes most of the phase controllers so it can report the ride's state. The countdown
            // is not a constructor argument: the helper subscribes the comp app controller to
            // CountdownUpdated instead.
            var compAppRouteTrainingController = CreateCompAppRouteTrainingController(
                routeTrainingController,
                trainingEndController,
                updateResolverController,
                snapshotsController,
                teleportController,
                pacePartnerRidersController,
                warmUpController,
                cooldownController,
                countdownController);
            // Null in debug builds, so debug bundles contain no simulator notification controller.
            var simulatorNotificationController = TryCreateSimulatorNotificationController();
            var trainingBackgroundPauseController = TryCreateTrainingBackgroundPauseController(settings, routeTrainingController);
            var rideChatController = TryCreateRideChatController(settings, routeTrainingController.RouteTraining);

            // The task is handed to AsyncCall instead of being awaited, so this method returns the
            // bundle without waiting for the avatar lookup. The virtual leader may be added to
            // RouteTraining after the bundle is already in use.
            TryCreateVirtualLeaderAsync(settings, routeTrainingController.RouteTraining)
                .AsyncCall();

            // Route listeners subscribe before the shared ones. Because an event invokes its
            // handlers in subscription order, on each state change the AR warm-up flag and the
            // warm-up and cooldown uploads are handled before the Training and TrainingFinished
            // handling.
            AddRouteTrainingControllerListeners(routeTrainingController, activityUploadController, arController);
            AddTrainingControllerListeners(
                routeTrainingController,
                motionCheckerController,
                activityUploadController,
                activityBackupController,
                arController,
                routeVideoController
            );

            // Queue order gives the phase sequence: warm-up or warm-up event, pre-start,
            // autostart, countdown, start, end, cooldown, session end, with missing ones skipped.
            // For example, a non-competitive ride with warm-up enabled, countdown not allowed and
            // cooldown disabled queues warm-up, pre-start, start, end and session end.
            TryEnqueueUpdatableController(warmUpController, bundle);
            TryEnqueueUpdatableController(warmUpEventController, bundle);
            TryEnqueueUpdatableController(trainingPreStartController, bundle);
            TryEnqueueUpdatableController(autostartController, bundle);
            TryEnqueueUpdatableController(countdownController, bundle);
            TryEnqueueUpdatableController(trainingStartController, bundle);
            // trainingEndController is queued here and also added last to the type map below. The
            // warm-up event, autostart and start controllers are only queued.
            TryEnqueueUpdatableController(trainingEndController, bundle);
            TryEnqueueUpdatableController(cooldownController, bundle);
            TryEnqueueUpdatableController(trainingSessionEndController, bundle);

            // Add order sets the order of the Updatables, Preparables, Endables and Disposables
            // lists. The max-time controller comes first, and trainingEndController and
            // inputController come last.
            TryAddController(trainingMaxTimeController, bundle);
            TryAddController(warmUpController, bundle);
            TryAddController(trainingPreStartController, bundle);
            TryAddController(countdownController, bundle);
            TryAddController(trainingCareerSessionController, bundle);
            TryAddController(routeTrainingController, bundle);
            TryAddController(cooldownController, bundle);
            TryAddController(brakingController, bundle);
            TryAddController(trainingSessionEndController, bundle);
            TryAddController(activityUploadController, bundle);
            TryAddController(activityBackupController, bundle);
            TryAddController(videoDownloadsPauseResumeController, bundle);
            TryAddController(trainingBackgroundPauseController, bundle);
            TryAddController(teleportController, bundle);
            TryAddController(updateResolverController, bundle);
            TryAddController(autoPauseResumeController, bundle);
            TryAddController(draftingController, bundle);
            TryAddController(motionCheckerController, bundle);
            TryAddController(arController, bundle);
            TryAddController(mapController, bundle);
            TryAddController(routeVideoController, bundle);
            TryAddController(performanceTestController, bundle);
            TryAddController(ghostRidersController, bundle);
            TryAddController(pacePartnerRidersController, bundle);
            TryAddController(tutorialRidersController, bundle);
            TryAddController(routeTestRidersController, bundle);
            TryAddController(eventFinishController, bundle);
            TryAddController(routeClimbsController, bundle);
            TryAddController(routeSegmentsController, bundle);
            TryAddController(trainingAsyncDataProviderController, bundle);
            TryAddController(routeNetworkController, bundle);
            TryAddController(kudosController, bundle);
            TryAddController(reverseTrialController, bundle);
            TryAddController(snapshotsController, bundle);
            TryAddController(rideAlertController, bundle);
            TryAddController(analyticsController, bundle);
            TryAddController(panoramaAnalyticsController, bundle);
            TryAddController(trainingAnalyticsController, bundle);
            TryAddController(compAppRouteTrainingController, bundle);
            TryAddController(simulatorNotificationController, bundle);
            TryAddController(rideChatController, bundle);
            TryAddController(trainingEndController, bundle);
            TryAddController(inputController, bundle);

            return bundle;
        }

        #endregion

        #region Bundle Try Add Methods

        /// <summary>
        /// Null is ignored, so callers can pass TryCreate results directly. The queue keeps enqueue
        /// order, which is the phase order each bundle path sets up.
        /// </summary>
        private void TryEnqueueUpdatableController(IOrchestratedQueuedUpdatable controller,
            TrainingOrchestratorControllerBundle bundle)
        {
            if (controller == null)
                return;

            bundle.QueuedUpdatables.Enqueue(controller);
        }

        /// <summary>
        /// Registers each controller under its exact runtime type, so a subclass counts as a
        /// different key than its base class. The four interface checks are independent: a
        /// controller that is updatable, endable and disposable lands in all three lists, each time
        /// at the end. Null is ignored.
        /// </summary>
        private void TryAddController(IOrchestratedController controller, TrainingOrchestratorControllerBundle bundle)
        {
            if (controller == null)
                return;

            // The duplicate check comes before any list is touched. A rejected controller
            // therefore leaves the bundle unchanged before the ArgumentException propagates out of
            // the bundle builder.
            if (bundle.TypeToController.ContainsKey(controller.GetType()))
                throw new ArgumentException($"Controller of type {controller.GetType()} is already added.");

            bundle.TypeToController.Add(controller.GetType(), controller);

            if (controller is IOrchestratedUpdatable updatable)
                bundle.Updatables.Add(updatable);

            if (controller is IOrchestratedPreparable preparable)
                bundle.Preparables.Add(preparable);

            if (controller is IOrchestratedEndable endable)
                bundle.Endables.Add(endable);

            // Each IDisposable controller goes into the bundle's Disposables list. The factory
            // keeps no reference to it.
            if (controller is IDisposable disposable)
                bundle.Disposables.Add(disposable);
        }

        #endregion

        #region Workout Controllers

        /// <summary>
        /// Control workouts get a FreeRideTraining built from settings.TargetValue, as either power
        /// control or slope control. Any other activity type throws. Non-control workouts get a
        /// WorkoutTraining built from settings.Workout. In both branches the resulting training is
        /// registered with the career session controller before it is returned.
        /// </summary>
        private WorkoutTrainingOrchestratedControllerBase CreateWorkoutTrainingController(
            TrainingScreenSettings settings,
            Trajectory trajectory,
            TrainingCareerSessionOrchestratedController trainingCareerSessionController)
        {
            WorkoutTrainingOrchestratedControllerBase workoutTrainingController;

            if (settings.IsControlWorkout)
            {
                FreeRideTraining controlWorkoutTraining;

                switch (settings.ActivityTrainingType)
                {
                    case ActivityTrainingType.PowerControlWorkout:
                        controlWorkoutTraining = trainingManager.CreatePowerControlWorkoutTraining(
                            settings.Route,
                            trajectory,
                            settings.TargetValue,
                            settings.SessionId);
                        break;

                    case ActivityTrainingType.SlopeControlWorkout:
                        controlWorkoutTraining = trainingManager.CreateSlopeControlWorkoutTraining(
                            settings.Route,
                            trajectory,
                            settings.TargetValue,
                            settings.SessionId);
                        break;

                    default:
                        // Reached, for example, when IsControlWorkout is true but
                        // ActivityTrainingType is Workout. The message includes the unsupported
                        // type.
                        throw new ArgumentOutOfRangeException("ActivityTrainingType",
                            $"The controller does not support this type of training activity [Type: {settings.ActivityTrainingType}]");
                }

                workoutTrainingController =
                    new ControlWorkoutTrainingOrchestratedController(controlWorkoutTraining, deviceSetManager);
            }
            else
            {
                workoutTrainingController =
                    new WorkoutTrainingOrchestratedController(
                        trainingManager.CreateWorkoutTraining(
                            settings.Workout,
                            settings.Route,
                            trajectory,
                            settings.SessionId));
            }

            // Placed after the branch so that power-control, slope-control and structured workouts
            // are all registered the same way.
            trainingCareerSessionController.TryAddTrainingCareerSession(workoutTrainingController.Training);
            
            return workoutTrainingController;
        }

        /// <summary>
        /// The three trainings are registered in the order warm-up, route, cooldown. The controller
        /// also becomes the create-lap handler, so lap requests from input reach this route
        /// training.
        /// </summary>
        private RouteTrainingOrchestratedController CreateRouteTrainingController(
            TrainingScreenSettings settings,
            Trajectory trajectory,
            TrainingCareerSessionOrchestratedController trainingCareerSessionController,
            InputOrchestratedController inputController)
        {
            var controller = new RouteTrainingOrchestratedController(trainingManager, trajectory, settings,
                userSettingsManager, messenger);
            trainingCareerSessionController.TryAddTrainingCareerSession(controller.WarmUpTraining);
            trainingCareerSessionController.TryAddTrainingCareerSession(controller.RouteTraining);
            trainingCareerSessionController.TryAddTrainingCareerSession(controller.CooldownTraining);
            inputController.AddCreateLapHandler(controller);
            return controller;
        }

        #endregion

        #region Training Controllers

        /// <summary>
        /// The checker depends on the mode. Workouts use a PedalingChecker fed by the device set.
        /// Route rides use a MovingChecker bound to the real rider. The controller only wraps the
        /// chosen checker.
        /// </summary>
        private MotionCheckerOrchestratedController CreateMotionCheckerController(TrainingScreenSettings settings,
            IRouteRider rider)
        {
            PedalingChecker motionChecker;

            if (settings.IsWorkout())
            {
                // Slope control is the only case that passes an extra 60-second argument before
                // the 2-second one. Power control and structured workouts use the constructor with
                // just 2 seconds.
                if (settings.ActivityTrainingType == ActivityTrainingType.SlopeControlWorkout)
                {
                    motionChecker =
                        new PedalingChecker(deviceSetManager, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(2));
                }
                else
                {
                    motionChecker = new PedalingChecker(deviceSetManager, TimeSpan.FromSeconds(2));
                }
            }
            else
            {
                // Any rider that is not a RealRider throws ArgumentException here, which aborts
                // CreateRouteTrainingBundle.
                if (rider is not RealRider realRider)
                    throw new ArgumentException("Moving checker can only be created for a real rider");

                motionChecker =
                    new MovingChecker(realRider, deviceSetManager, TimeSpan.FromSeconds(2));
            }

            return new MotionCheckerOrchestratedController(motionChecker);
        }

        /// <summary>
        /// Init runs before the controller is returned. Monitoring is started and stopped later by
        /// the state listeners.
        /// </summary>
        private ActivityBackupOrchestratedController CreateActivityBackupController()
        {
            var controller = new ActivityBackupOrchestratedController();
            controller.Init();
            return controller;
        }

        /// <summary>
        /// mainRider defaults to null, which is what the spectator path relies on.
        /// </summary>
        private RouteVideoOrchestratedController TryCreateRouteVideoController(
            TrainingScreenSettings settings,
            IRouteRider mainRider = null)
        {
            if (!settings.IsVideoRoute)
                return null;

            var routeVideoController = new RouteVideoOrchestratedController(
                routeVideoManager,
                appSettingsManager,
                routeVideoSelector,
                userSettingsManager,
                analyticEventManager,
                settings,
                messenger);
            
            // Video is read only after InitVideo, and the rider is set on the object that is
            // present at that point.
            routeVideoController.InitVideo();
            routeVideoController.Video.Rider = mainRider;
            return routeVideoController;
        }

        /// <summary>
        /// Only for AR routes. Right after InitAR, the inner controller's ArRiders are registered
        /// with the resolver, so the resolver handles them with the other riders. Every path passes
        /// a non-null resolver, which this method dereferences.
        /// </summary>
        private ArOrchestratedController TryCreateArController(
            TrainingScreenSettings settings,
            Trajectory trajectory,
            RidersUpdateResolverOrchestratedController updateResolverController,
            RouteVideo video)
        {
            if (!settings.IsArRoute)
                return null;

            var controller = new ArOrchestratedController(
                trajectory,
                updateResolverController.UpdateResolver,
                userSettingsManager,
                settings,
                video,
                customizationManager,
                messenger);

            controller.InitAR();
            updateResolverController.AddArRiders(controller.ArController.ArRiders);
            return controller;
        }

        /// <summary>
        /// Both video routes and focus mode suppress the map. Otherwise Init runs before the
        /// controller is returned.
        /// </summary>
        private MapOrchestratedController TryCreateMapController(
            TrainingScreenSettings settings,
            RouteTraining routeTraining)
        {
            if (settings.IsVideoRoute)
                return null;
            
            if (settings.FocusMode)
                return null;
            
            var controller = new MapOrchestratedController(
                settings,
                routeTraining);
            
            controller.Init();
            return controller;
        }
        /// <summary>
        /// Drafting needs the settings check, which consults the user settings, and an AR
        /// controller, because it is built on arController.ArController.
        /// </summary>
        private DraftingOrchestratedController TryCreateDraftingController(TrainingScreenSettings settings,
            IOrchestratedTraining training, ArOrchestratedController arController)
        {
            if (!settings.IsDraftingEnabled(userSettingsManager))
                return null;

            if (arController == null)
                return null;

            return new DraftingOrchestratedController(training, arController.ArController);
        }

        /// <summary>
        /// Competitive mode suppresses the plain warm-up even when warm-up is enabled. Competitive
        /// sessions use the warm-up event controller instead.
        /// </summary>
        private WarmUpOrchestratedController TryCreateWarmUpController(TrainingScreenSettings settings,
            RouteTrainingOrchestratedController trainingController)
        {
            if (!settings.IsWarmupEnabled(userSettingsManager))
                return null;

            if (settings.IsCompetitiveMode())
                return null;

            return new WarmUpOrchestratedController(trainingController);
        }

        /// <summary>
        /// Only for competitive sessions. It receives the network and countdown controllers, and
        /// either may be null.
        /// </summary>
        private WarmUpEventOrchestratedController TryCreateWarmUpEventController(TrainingScreenSettings settings,
            RouteTrainingOrchestratedController trainingController, RouteNetworkOrchestratedController networkController,
            CountdownOrchestratedController countdownController)
        {
            if (!settings.IsCompetitiveMode())
                return null;

            return new WarmUpEventOrchestratedController(trainingController, networkController, countdownController);
        }

        /// <summary>
        /// Depends only on the cooldown setting, with no mode check.
        /// </summary>
        private CooldownOrchestratedController TryCreateCooldownController(TrainingScreenSettings settings,
            RouteTrainingOrchestratedController trainingController)
        {
            if (!settings.IsCooldownEnabled(userSettingsManager))
                return null;

            return new CooldownOrchestratedController(trainingController);
        }

        /// <summary>
        /// Returns null when a warm-up controller exists or the session is competitive. The workout
        /// path passes no warm-up, so workouts get autostart unless they are competitive.
        /// </summary>
        private AutostartOrchestratedController TryCreateAutostartController(TrainingScreenSettings settings,
            IOrchestratedTrainingController trainingController, IMotionChecker motionChecker,
            WarmUpOrchestratedController warmupController = null)
        {
            if (warmupController != null)
                return null;
            
            if (settings.IsCompetitiveMode())
                return null;

            return new AutostartOrchestratedController(trainingController, motionChecker);
        }
        /// <summary>
        /// Has no dependencies; whether it exists depends only on settings.CanCountdown().
        /// </summary>
        private CountdownOrchestratedController TryCreateCountdownController(TrainingScreenSettings settings)
        {
            if (!settings.CanCountdown())
                return null;

            return new CountdownOrchestratedController();
        }

        /// <summary>
        /// FTP test workouts never get auto-pause. Other workouts, meaning FreeRideTraining or
        /// WorkoutTraining, always get it. Route rides need both settings.CanAutoPause() and the
        /// remote RouteAutoPause flag. For example, a route ride with CanAutoPause true but
        /// RouteAutoPause false returns null at the second route check.
        /// </summary>
        private AutoPauseResumeOrchestratedController TryCreateAutoPauseResumeController(
            TrainingScreenSettings settings,
            IOrchestratedTrainingController trainingController,
            MotionCheckerOrchestratedController motionCheckerController)
        {
            if(settings.Workout?.IsFtpTest == true)
                return null;
            
            // Control workouts produce a FreeRideTraining and structured workouts a
            // WorkoutTraining, so both count as workouts here.
            var isWorkout = trainingController.Training is FreeRideTraining or WorkoutTraining;
            if (!settings.CanAutoPause() && !isWorkout)
                return null;

            if (!userSettingsManager.GetRemoteSettings().RouteAutoPause && !isWorkout)
                return null;

            var controller = new AutoPauseResumeOrchestratedController(
                trainingController,
                motionCheckerController.MotionChecker);

            // For workouts, DisableAutoPauseTemporarily(5) is called right after creation, before
            // the controller goes into the bundle.
            if (settings.IsWorkout())
            {
                controller.DisableAutoPauseTemporarily(5);
            }

            return controller;
        }


        /// <summary>
        /// Only for video routes with a performance test mode other than None. If Init throws, the
        /// exception is swallowed, the controller is disposed and null is returned. A failing test
        /// setup therefore does not stop the bundle from being built.
        /// </summary>
        private PerformanceTestOrchestratedController TryCreatePerformanceTestController(
            int routeId,
            RouteVideoOrchestratedController routeVideoController)
        {
            if (routeVideoController == null)
                return null;

            if (userSettingsManager.GetLocalSettings().PerformanceTestMode == PerformanceTestMode.None)
                return null;

            var controller = new PerformanceTestOrchestratedController(buildConfig, trainingFrameRateMonitoring, routeId,
                routeVideoController);
            try
            {
                controller.Init();
                return controller;
            }
            catch
            {
                controller?.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Ghost riders require rides that allow bot partners, an AR controller and no performance
        /// test. The local mode check also catches a test mode that is set while the test
        /// controller itself is null.
        /// </summary>
        private GhostRidersOrchestratedController TryCreateGhostRidersController(
            TrainingScreenSettings settings,
            RouteTrainingOrchestratedController trainingController,
            ArOrchestratedController arController,
            PerformanceTestOrchestratedController performanceTestController = null)
        {
            if (!settings.AllowsInRideBotPartners())
                return null;

            if (arController == null)
                return null;

            if (performanceTestController != null)
                return null;

            if (userSettingsManager.GetLocalSettings().PerformanceTestMode != PerformanceTestMode.None)
                return null;
            
            var ghostRidersCount = userSettingsManager.GetLocalSettings().GhostRiderCount;
            // The count comes from local settings, and the last constructor argument is fixed to
            // false.
            return new GhostRidersOrchestratedController(trainingController.RouteTraining, messenger, ghostRidersCount, false);
        }

        /// <summary>
        /// Virtual partners from the settings are created as riders and added to RouteTraining
        /// before the controller is constructed. The pace partners themselves are loaded through
        /// AsyncCall, so this method returns before loading finishes.
        /// </summary>
        private PacePartnerRidersOrchestratedController TryCreatePacePartnerRidersController(
            TrainingScreenSettings settings,
            RouteTraining routeTraining,
            ArOrchestratedController arController,
            PerformanceTestOrchestratedController performanceTestController = null)
        {
            if (!settings.AllowsInRideBotPartners())
                return null;

            if (arController == null)
                return null;

            if (performanceTestController != null)
                return null;

            // The pattern is false both for a null list and for an empty one.
            if (settings.VirtualPartners is {Count: > 0})
            {
                var virtualRiders = settings
                    .VirtualPartners
                    .Select(vp => VirtualPartnerRidersFactory.CreateRider(vp, routeTraining.Route, assetInstanceManager));
                foreach (var virtualRider in virtualRiders)
                    routeTraining.AddVirtualRider(virtualRider);
            }
            
            var controller = new PacePartnerRidersOrchestratedController(routeTraining,  settings);
            controller.PacePartnerManager.LoadPacePartners().AsyncCall();
            return controller;
        }

        private TutorialRidersOrchestratedController TryCreateTutorialRidersController(TrainingScreenSettings settings,
            RouteTraining routeTraining)
        {
            if (settings.ActivityTrainingType != ActivityTrainingType.Tutorial)
                return null;

            return new TutorialRidersOrchestratedController(routeTraining);
        }

        /// <summary>
        /// Requires the test-riders feature flag, a non-tutorial session and AR. IsWorkout chooses
        /// between the route and workout test-rider implementations, and both read the local
        /// settings.
        /// </summary>
        private RouteTestRidersOrchestratedController TryCreateTestRidersController(TrainingScreenSettings settings,
            ITraining currentTraining, ArOrchestratedController arController)
        {
            if (!featureFlagManager.CanUseTestRiders())
                return null;

            if (settings.IsTutorial())
                return null;

            if (arController == null)
                return null;

            BaseTestRidersController testRidersController;
            if (settings.IsWorkout() == false)
            {
                testRidersController = new RouteTestRidersController(currentTraining,
                    userSettingsManager.GetLocalSettings());
            }
            else
            {
                testRidersController = new WorkoutTestRidersController(currentTraining,
                    userSettingsManager.GetLocalSettings());
            }

            return new RouteTestRidersOrchestratedController(testRidersController, userSettingsManager);
        }

        /// <summary>
        /// Only when the route training is an EventTraining. Init runs before return, and the
        /// multiplayer link is set later by TryCreateRouteNetworkController.
        /// </summary>
        private EventFinishOrchestratedController TryCreateEventFinishController(TrainingScreenSettings settings,
            RouteTrainingOrchestratedController trainingController)
        {
            if (trainingController.RouteTraining is not EventTraining eventTraining)
                return null;

            var controller = new EventFinishOrchestratedController(eventTraining, settings, userSettingsManager,
                signalRAppStateProvider);
            controller.Init();
            return controller;
        }

        /// <summary>
        /// Returns null unless segments are allowed and the list is non-empty. Otherwise the inner
        /// RouteSegmentsController is handed to AR, when AR exists, and to the update resolver, so
        /// both work with the same segments object.
        /// </summary>
        private RouteSegmentsOrchestratedController TryCreateRouteSegmentsController(
            TrainingScreenSettings settings,
            RouteTraining routeTraining,
            ArOrchestratedController arController,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            SnapshotsOrchestratedController snapshotsController)
        {
            if (!settings.CanHaveRouteSegments())
                return null;
            
            if (settings.Segments == null)
                return null;

            if (settings.Segments.IsNullOrEmpty())
                return null;

            var controller = new RouteSegmentsOrchestratedController(
                routeTraining,
                settings.Segments,
                userSettingsManager,
                messenger,
                routeManager,
                arController,
                snapshotsController,
                featureFlagManager);

            var routeSegmentsController = controller.RouteSegmentsController;
            arController?.ArController.SetRouteSegments(routeSegmentsController);
            updateResolverController.AddRouteSegmentsController(routeSegmentsController);

            return controller;
        }
        
        /// <summary>
        /// A null or empty climbs list gives no controller. The controller receives the whole
        /// settings object rather than the list.
        /// </summary>
        private RouteClimbsOrchestratedController TryCreateRouteClimbsController(
            TrainingScreenSettings settings,
            RouteTraining routeTraining)
        {
            if (settings.Climbs == null)
                return null;

            if (settings.Climbs.IsNullOrEmpty())
                return null;

            var controller = new RouteClimbsOrchestratedController(
                routeTraining,
                settings,
                messenger,
                routeManager);
            
            return controller;
        }

        /// <summary>
        /// Always returns a controller. routeSegmentsController may be null.
        /// </summary>
        private TrainingAsyncDataProviderOrchestratedController CreateTrainingAsyncDataProviderController(
            TrainingScreenSettings settings,
            RouteSegmentsOrchestratedController routeSegmentsController = null)
        {
            return new TrainingAsyncDataProviderOrchestratedController(settings, messenger, routeSegmentsController);
        }

        /// <summary>
        /// The event finish, if any, goes into the network factory. Afterwards the new controller's
        /// NetworkController is set back on the event finish controller, so each side references
        /// the other.
        /// </summary>
        private RouteNetworkOrchestratedController TryCreateRouteNetworkController(
            TrainingScreenSettings settings,
            RouteTrainingOrchestratedController routeTrainingController,
            TrainingEndOrchestratedController trainingEndController,
            IRouteMaxSpeed routeMaxSpeedProvider,
            Trajectory trajectory,
            EventFinishOrchestratedController eventFinishController)
        {

            if (settings.IsTutorial())
                return null;

            if (routeTrainingController.RouteTraining.TrainingType == ActivityTrainingType.SectorVirtualRollerSport)
                return null;
            
            if (settings.MultiplayerServerInfo == null)
                return null;
            
            // HideNetRiders comes from local settings at build time, so a later change does not
            // affect the controller already built.
            var networkController = networkControllerFactory.BuildRouteNetworkController(
                settings,
                trajectory,
                routeMaxSpeedProvider,
                routeTrainingController.RouteTraining,
                eventFinishController?.EventFinishController.EventFinish,
                userSettingsManager.GetLocalSettings().HideNetRiders);

            var controller = new RouteNetworkOrchestratedController(routeTrainingController, trainingEndController,
                settings, networkController, messenger, analyticEventManager, serverDateTimeProvider,
                featureFlagManager);
            eventFinishController?.SetMultiplayer(controller.NetworkController);
            return controller;
        }

        /// <summary>
        /// Workout multiplayer requires both CanMultiplayer() and server info. Unlike the route
        /// version, it has no end controller or event finish.
        /// </summary>
        private WorkoutNetworkOrchestratedController TryCreateWorkoutNetworkController(
            TrainingScreenSettings settings,
            WorkoutTrainingOrchestratedControllerBase workoutTrainingController,
            IRouteMaxSpeed routeMaxSpeedProvider,
            Trajectory trajectory)
        {
            if (!settings.CanMultiplayer())
                return null;

            if (settings.MultiplayerServerInfo == null)
                return null;
            
            var networkController = networkControllerFactory.BuildWorkoutNetworkController(
                settings,
                trajectory,
                routeMaxSpeedProvider,
                workoutTrainingController.Training,
                userSettingsManager.GetLocalSettings().HideNetRiders);
            return new WorkoutNetworkOrchestratedController(
                workoutTrainingController.Training,
                settings,
                networkController,
                messenger, analyticEventManager);
        }

        /// <summary>
        /// Always builds a network controller, with no checks for server info. The event finish is
        /// derived from the route, with the race-watch flag passed in, and is shared by the network
        /// factory and the orchestrated controller.
        /// </summary>
        private SpectatorNetworkOrchestratedController CreateSpectatorNetworkController(
            TrainingScreenSettings settings,
            SpectatorOrchestratedController spectatorController,
            Trajectory trajectory,
            IRouteMaxSpeed routeMaxSpeedProvider,
            string clientFirebaseId)
        {
            var eventFinish = RouteUtils.InitEventFinishFromRoute(settings.Route, settings.IsRaceWatch());
            var networkController = networkControllerFactory.BuildSpectatorNetworkController(settings, trajectory,
                routeMaxSpeedProvider, eventFinish, clientFirebaseId);
            return new SpectatorNetworkOrchestratedController(settings, spectatorController, eventFinish,
                networkController, messenger, analyticEventManager, featureFlagManager);
        }

        /// <summary>
        /// Every parameter except settings defaults to null. Without both AR and video no
        /// controller is created. When the main rider is a BaseRouteRider it receives the inner
        /// BrakingController; otherwise the controller is returned without touching any rider.
        /// </summary>
        private BrakingOrchestratedController TryCreateBrakingController(
            TrainingScreenSettings settings,
            IOrchestratedTraining training = null,
            ArOrchestratedController arController = null,
            RouteVideoOrchestratedController videoController = null)
        {
            if (arController == null)
                return null;

            if (videoController == null)
                return null;
            
            var controller = new BrakingOrchestratedController(videoController.Video, settings);
            (training?.MainRider as BaseRouteRider)?.SetBrakingController(controller.BrakingController);
            return controller;
        }

        /// <summary>
        /// Registered as the send-kudos handler on inputController. With a null network controller,
        /// the kudos controller receives a null inner network controller.
        /// </summary>
        private KudosOrchestratedController CreateKudosController(InputOrchestratedController inputController,
            NetworkOrchestratedControllerBase networkController = null)
        {
            var controller = new KudosOrchestratedController(signalRAppStateProvider, messenger, userSettingsManager,
                networkController?.NetworkController);
            inputController.AddSendKudosHandler(controller);
            return controller;
        }

        /// <summary>
        /// Excluded for the Tutorial, SectorVirtualRollerSport and Spectator activity types,
        /// outside the free-meters state, and for trainings that do not implement
        /// IRealRiderTraining&lt;BaseRouteRider&gt;. Otherwise Init runs before the controller is
        /// returned.
        /// </summary>
        private ReverseTrialOrchestratedController TryCreateReverseTrialController(
            TrainingScreenSettings settings,
            IOrchestratedTraining training)
        {
            if (settings.ActivityTrainingType == ActivityTrainingType.Tutorial)
                return null;

            if (settings.ActivityTrainingType == ActivityTrainingType.SectorVirtualRollerSport)
                return null;
            
            if (settings.ActivityTrainingType == ActivityTrainingType.Spectator)
                return null;

            if (!reverseTrialManager.IsInFreeMetersState)
                return null;

            if (training is not IRealRiderTraining<BaseRouteRider> realRiderTraining)
                return null;

            var controller = new ReverseTrialOrchestratedController(reverseTrialManager, realRiderTraining, settings);
            controller.Init();

            return controller;
        }


        /// <summary>
        /// Init receives the training, the settings and the inner AR controller, which is null
        /// without AR. The controller is then registered as the take-snapshot handler on
        /// inputController.
        /// </summary>
        private SnapshotsOrchestratedController CreateSnapshotsController(
            TrainingScreenSettings settings,
            ITraining training,
            ActivityUploadOrchestratedController activityUploadController,
            InputOrchestratedController inputController,
            ArOrchestratedController arController = null)
        {
            
            var controller = new SnapshotsOrchestratedController(snapshotManager, takeSnapshotsManager,
                activityUploadController);
            controller.Init(training, settings, arController?.ArController);
            inputController.AddTakeSnapshotHandler(controller);
            return controller;
        }

        /// <summary>
        /// Only constructs the controller. It passes the AR controller itself, possibly null, along
        /// with the snapshots controller and the session id.
        /// </summary>
        private RideAlertOrchestratedController CreateRideAlertController(SnapshotsOrchestratedController snapshotsController, Guid trainingSessionId,
            ArOrchestratedController arController = null)
            {
                var controller =
                    new RideAlertOrchestratedController(careerManager, messenger, trainingSessionId, arController,
                        snapshotsController);
                
                return controller;
            }

        /// <summary>
        /// Called by all three paths. The spectator path passes no training, and video is null off
        /// video routes. Init runs before the controller is returned.
        /// </summary>
        private AnalyticsOrchestratedController CreateAnalyticsController(
            TrainingScreenSettings settings,
            RouteVideo video = null,
            ITraining training = null)
        {
            var controller = new AnalyticsOrchestratedController(
                performanceAnalyticsManager,
                trainingFrameRateMonitoring,
                loggingManager,
                settings.SessionId,
                video,
                training);
            controller.Init();
            return controller;
        }


        /// <summary>
        /// Requires AR. It reads settings.Route.Id, so the route must be set whenever AR exists.
        /// </summary>
        private PanoramaAnalyticsOrchestratedController TryCreatePanoramaAnalyticsController(
            TrainingScreenSettings settings,
            ArOrchestratedController arController,
            AnalyticPanoramaModeType panoramaModeType)
        {
            if (arController == null)
                return null;

            return new PanoramaAnalyticsOrchestratedController(
                userSettingsManager,
                arController,
                panoramaModeType,
                settings.Route.Id, analyticEventManager);
        }

        /// <summary>
        /// Null only when there is no training controller. The network controller is optional.
        /// </summary>
        private TrainingAnalyticsOrchestratedController TryCreateTrainingAnalyticsController(
            TrainingScreenSettings settings,
            IOrchestratedTrainingController trainingController,
            NetworkOrchestratedControllerBase networkController = null)
        {
            if (trainingController == null)
                return null;

            return new TrainingAnalyticsOrchestratedController(trainingController, trainingAnalyticsManager,
                userSettingsManager, settings, networkController);
        }

        private SpectatorCompAppOrchestratedController CreateCompAppSpectatorController(
            SpectatorOrchestratedController spectatorController,
            SpectatorUpdateResolverOrchestratedController spectatorUpdateResolverController)
        {
            var controller = new SpectatorCompAppOrchestratedController(
                messenger,
                signalRAppStateProvider,
                spectatorController,
                spectatorUpdateResolverController);
            return controller;
        }

        /// <summary>
        /// Pace partners, warm-up, cooldown and countdown all default to null. Only countdown is
        /// not forwarded to the constructor.
        /// </summary>
        private RouteCompAppOrchestratedController CreateCompAppRouteTrainingController(
            RouteTrainingOrchestratedController trainingController,
            TrainingEndOrchestratedController trainingEndController,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            SnapshotsOrchestratedController snapshotsController,
            TeleportOrchestratedController teleportController,
            PacePartnerRidersOrchestratedController pacePartnerRidersController = null,
            WarmUpOrchestratedController warmUpController = null,
            CooldownOrchestratedController cooldownController = null,
            CountdownOrchestratedController countdownController = null)
        {
            var controller = new RouteCompAppOrchestratedController(
                trainingController,
                trainingEndController,
                updateResolverController,
                signalRAppStateProvider,
                messenger,
                snapshotsController,
                teleportController,
                pacePartnerRidersController,
                warmUpController,
                cooldownController);
            if (countdownController != null)
            {
                // With no countdown controller there is nothing to subscribe to, and the comp app
                // controller simply never receives countdown updates.
                countdownController.CountdownUpdated += controller.UpdateCountdown;
            }
            return controller;
        }

        /// <summary>
        /// Returns null in debug builds. In other builds Init runs before return.
        /// </summary>
        private SimulatorNotificationOrchestratedController TryCreateSimulatorNotificationController()
        {
            if (buildConfig.IsDebug)
                return null;

            var controller = new SimulatorNotificationOrchestratedController();
            controller.Init();
            return controller;
        }

        /// <summary>
        /// Only when settings.CanPause() holds. Init runs before the controller is returned.
        /// </summary>
        private RouteTrainingBackgroundPauseOrchestratedController TryCreateTrainingBackgroundPauseController(
            TrainingScreenSettings settings, RouteTrainingOrchestratedController trainingController)
        {
            if (!settings.CanPause())
                return null;

            var controller = new RouteTrainingBackgroundPauseOrchestratedController(trainingController);
            controller.Init();
            return controller;
        }

        /// <summary>
        /// Chat requires the settings to support it and a user who is not a minor. InitAsync is
        /// started through AsyncCall, not awaited, so the controller is returned before its
        /// initialisation completes. training is null for spectators.
        /// </summary>
        private RideChatOrchestratedController TryCreateRideChatController(TrainingScreenSettings settings,
            ITraining? training = null)
        {
            if (!settings.SupportsChat())
                return null;

            if (userProfileManager.GetUser().IsMinor())
                return null;
            
            var rideChatController = new RideChatOrchestratedController(
                settings,
                userSettingsManager,
                messenger,
                featureFlagManager,
                training);
            
            rideChatController.InitAsync().AsyncCall();
            return rideChatController;
        }

        private WorkoutEffortOrchestratedController TryCreateWorkoutEffortController(
            TrainingScreenSettings settings,
            IOrchestratedTraining training)
        {
            // Both the activity type and the training's runtime type must match. A control
            // workout's FreeRideTraining fails the second check.
            if (settings.ActivityTrainingType is not (ActivityTrainingType.Workout or ActivityTrainingType.WorkoutFtpTest))
                return null;

            if (training is not WorkoutTraining workoutTraining)
                return null;

            return new WorkoutEffortOrchestratedController(workoutTraining);
        }

        /// <summary>
        /// Created only when all three checks pass. For example, an FTP test on a WorkoutTraining
        /// has an effort controller, and its training controller is a
        /// WorkoutTrainingOrchestratedController, so the test controller is created. A control
        /// workout controller fails the type check.
        /// </summary>
        private WorkoutFtpTestOrchestratedController TryCreateFtpTestController(
            TrainingScreenSettings settings,
            IOrchestratedTrainingController trainingController,
            WorkoutEffortController workoutEffortController)
        {
            if (settings.Workout?.IsFtpTest != true)
                return null;

            if (workoutEffortController == null)
                return null;

            if (trainingController is not WorkoutTrainingOrchestratedController workoutTrainingController)
                return null;

            return new WorkoutFtpTestOrchestratedController(settings, workoutTrainingController, workoutEffortController);
        }

        /// <summary>
        /// Skipped for control workouts and FTP tests. A null Workout counts as not an FTP test.
        /// </summary>
        private WorkoutTutorialOrchestratedController TryCreateWorkoutTutorialController(
            TrainingScreenSettings settings, ITraining training)
        {
            if (settings.IsControlWorkout)
                return null;

            if (settings.Workout?.IsFtpTest ?? false)
                return null;

            return new WorkoutTutorialOrchestratedController(userSettingsManager, rideWorkoutTutorialManager, training);
        }

        private WorkoutCompAppOrchestratedController CreateWorkoutCompAppController(
            WorkoutTrainingOrchestratedControllerBase trainingController,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            SnapshotsOrchestratedController snapshotController,
            WorkoutEffortOrchestratedController workoutEffortController)
        {
            return new WorkoutCompAppOrchestratedController(trainingController, updateResolverController,
                signalRAppStateProvider,
                messenger, snapshotController, workoutEffortController);
        }

        /// <summary>
        /// Camera.main is Unity's lookup of the main camera and is null when none exists. Video
        /// routes are also skipped.
        /// </summary>
        private CameraClearOrchestratedController TryCreateCameraClearController(TrainingScreenSettings settings)
        {
            var camera = Camera.main;

            if (camera == null)
                return null;

            if (settings.IsVideoRoute)
                return null;

            return new CameraClearOrchestratedController(camera);
        }

        #endregion

        #region Training Controllers Utils

        /// <summary>
        /// Only when the settings allow a virtual leader and the group ride has a
        /// VirtualLeaderSetting. The avatar is the leader's own setup when a uid is given and the
        /// lookup finds one. Otherwise it is a preset chosen by gender, coloured like the main
        /// rider's body. A forced preset from the event data, or else from the group ride, then
        /// overrides either choice.
        /// </summary>
        private async Task TryCreateVirtualLeaderAsync(TrainingScreenSettings settings, RouteTraining routeTraining)
        {
            // Virtual Leader definition
            if (settings.CanHaveVirtualLeader() && settings.GroupRide?.VirtualLeaderSetting is { } vlSettings)
            {
                UserAvatarSetup vlUserAvatarSetup = null;
                if (!string.IsNullOrEmpty(vlSettings.FirebaseUId))
                {
                    vlUserAvatarSetup =
                        await avatarInfoManager.GetAnyUserAvatarSetupAsync(vlSettings.FirebaseUId);
                }

                // Covers both an empty uid and a lookup that returned null.
                if (vlUserAvatarSetup == null)
                {
                    var vlPreset = assetInstanceManager.GetPresetData(
                        VirtualRider.GetAvatarPreset(vlSettings.Gender));
                    vlUserAvatarSetup = new UserAvatarSetupBuilder().WithPreset(vlPreset).Build();

                    // A null anywhere along this chain gives a null colour, which is passed on to
                    // OverrideColors unchanged.
                    var bodyPartId = routeTraining?.MainRider?.AvatarSetup?.Parts
                        ?.FirstOrDefault(x => x.Category == "body")?.Color;
                    vlUserAvatarSetup.OverrideColors(bodyPartId, null);
                }

                // Any gender other than Male uses the female preset ids, and the event data's id
                // wins over the group ride's. For example, a male leader with
                // EventData.ForcePresetMaleId null and GroupRide.ForcePresetMaleId 7 gets preset 7
                // applied.
                var forcedPresetId = vlSettings.Gender != UserGender.Male
                                         ? settings.EventData?.ForcePresetFemaleId ??
                                           settings.GroupRide?.ForcePresetFemaleId
                                         : settings.EventData?.ForcePresetMaleId ?? settings.GroupRide?.ForcePresetMaleId
                    ;

                if (forcedPresetId != null)
                {
                    vlUserAvatarSetup = assetInstanceManager.ApplyForcedPreset(vlUserAvatarSetup, forcedPresetId.Value);
                }

                // The setting object is modified in place and then used to construct the
                // VirtualRider, so the group ride's VirtualLeaderSetting carries this avatar and
                // route afterwards.
                vlSettings.AvatarSetup = vlUserAvatarSetup;
                vlSettings.Route = routeTraining.Route;

                var virtualLeader = new VirtualRider(vlSettings);
                routeTraining.AddVirtualRider(virtualLeader);
            }
        }

        /// <summary>
        /// Route-only listener for the warm-up and cooldown phases, which workouts do not have.
        /// </summary>
        private void AddRouteTrainingControllerListeners(
            RouteTrainingOrchestratedController trainingController,
            ActivityUploadOrchestratedController activityUploadController,
            ArOrchestratedController arController)
        {
            trainingController.StateChanged += state =>
            {
                // The AR warm-up flag is set true only in WarmUp and is cleared on every other
                // state change.
                if (state == OrchestratedTrainingState.WarmUp)
                    arController?.SetInWarmUp(true);
                else
                    arController?.SetInWarmUp(false);

                // Warm-up and cooldown are uploaded as separate activities from the main training,
                // and only when SaveWarmupAndCooldownActivity is on. The remote setting is read
                // when the state arrives, not when the listener is added.
                if (state == OrchestratedTrainingState.WarmUpFinished &&
                    userSettingsManager.GetRemoteSettings().SaveWarmupAndCooldownActivity)
                {
                    activityUploadController.CreateActivity(trainingController.WarmUpTraining);
                }

                if (state == OrchestratedTrainingState.CooldownFinished &&
                    userSettingsManager.GetRemoteSettings().SaveWarmupAndCooldownActivity)
                {
                    activityUploadController.CreateActivity(trainingController.CooldownTraining);

                }
            };
        }

        /// <summary>
        /// Shared by the workout and route paths. It links the orchestrated state and the training
        /// state to AR, activity backup, activity upload and the motion checker.
        /// </summary>
        private void AddTrainingControllerListeners(
            IOrchestratedTrainingController trainingController,
            MotionCheckerOrchestratedController motionCheckerController,
            ActivityUploadOrchestratedController activityUploadController,
            ActivityBackupOrchestratedController activityBackupController,
            ArOrchestratedController arController = null,
            RouteVideoOrchestratedController videoController = null)
        {
            trainingController.StateChanged += (state) =>
            {
                // Backup monitoring is started for the main training, not for the warm-up or
                // cooldown trainings.
                if (state == OrchestratedTrainingState.Training)
                {
                    arController?.Resume();
                    activityBackupController.StartMonitoring(trainingController.Training);
                }

                // The upload is created before backup monitoring stops, so the backup still covers
                // the training while the activity is being created.
                if (state == OrchestratedTrainingState.TrainingFinished)
                {
                    activityUploadController.CreateActivity(trainingController.Training);
                    activityBackupController.StopMonitoring();
                }
            };
            
            // On every Running state the motion checker is reset, so earlier idle time does not
            // count. AR is paused on both Paused and Finished.
            trainingController.TrainingStateChanged += (training) =>
            {
                // A Running training also resumes AR, in addition to the resume done when the
                // orchestrated state becomes Training.
                if (training.State == TrainingState.Running)
                {
                    arController?.Resume();
                    motionCheckerController.MotionChecker.Reset(true);
                }

                if (training.State is TrainingState.Paused or TrainingState.Finished)
                    arController?.Pause();
            };
        }
        #endregion
    }
}
