using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.User;
using Caliburn.Micro;
using SoldeTia.Bff.Model;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.Monitoring;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Onboarding;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.Monitoring;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using Sydenor.UI.Training;
using Sydenor.UI.Training.Analytics;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.Training.GhostRiders;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.Training.TestRiders;
using Sydenor.UI.Training.TutorialRiders;
using Sydenor.UI.Utils;
using Sydenor.Backend.Settings;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Composers;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using PeldaRia.AR;
using PeldaRia.Configurations;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Sydenor.UI.Training
{
    public class RouteTrainingScreenController : BaseRouteTrainingScreenController, IRouteActivityAnalyticsData, IHandle<UserBannedMessage>, IHandle<TimeToEventStartUpdatedMessage>, IRouteTrainingScreenController, IHandle<CompAppActionMessage>, IHandle<CompAppActionMessage<int>>, IHandle<CompAppActionMessage<CompAppPacePartnerAdjustAction>>, IHandle<CompAppActionMessage<CompAppChangePositionData>>, IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        /// <summary>
        /// Countdown length for non-competitive rides in DoStartTraining. Competitive rides count
        /// down the seconds still left until the server start time instead.
        /// </summary>
        private const int RouteCountDownTimeSeconds = 3;
        /// <summary>
        /// Threshold that CheckNetworkLatency compares against networkController.ClientLatency,
        /// which it samples at most once per second.
        /// </summary>
        private const int MaxClientLatency = 600; //ms
        /// <summary>
        /// This is a count of consecutive one-second samples over the limit, not of elapsed
        /// seconds. The warning toast appears on the eleventh such sample in a row, and then the
        /// counter starts again from zero.
        /// </summary>
        private const int LatencyWarningDisplayInterval = 10; // sec
        /// <summary>
        /// Smallest gap between the main rider and the target that SkipToRiderOptions accepts,
        /// unless the teleport is forced.
        /// </summary>
        private const int SkipToRiderDistanceLimit = 50; // m
        /// <summary>
        /// A target rider this close to the route length is refused with RiderAtFinish, even when
        /// the teleport is forced.
        /// </summary>
        private const int SkipToRiderDistanceLimitFromFinish = 100; // m
        private const int RealityLevelWarningToastDelaySeconds = 2; //sec

        /// <summary>
        /// UpdateOnlineRaceTimeSync restarts server time synchronization when the current sync
        /// expires within this span and the event start is more than a minute away.
        /// </summary>
        private static readonly TimeSpan SyncTimeRefreshTrigger = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Time of the last manual position change. DateTime.MinValue means nothing is pending.
        /// UpdateVideoPlayerControl re-enables video updates once more than half a second has
        /// passed, and then resets this field to MinValue.
        /// </summary>
        private DateTime lastDistanceChanged = DateTime.MinValue;
        /// <summary>
        /// Stored in ticks. Because it starts at 0, the first CheckNetworkLatency call with a
        /// network controller takes a sample straight away.
        /// </summary>
        private long lastLatencyCheckTimestamp = 0;
        /// <summary>
        /// Reset to zero by any latency sample at or under the limit, and after each warning toast.
        /// </summary>
        private int latencyOverMaximumCounter = 0;

        /// <summary>
        /// Services resolved from the IoC container in Awake and used throughout the screen's
        /// lifetime.
        /// </summary>
        private IRouteManager routeManager;
        private DeviceSetManager deviceSetManager;
        /// <summary>
        /// Created in SetMultiplayer and cleared by EndNetworkConnection.
        /// SendTrainingAndPerformanceAnalyticsAsync keeps its own reference so it can still send
        /// after the field is cleared.
        /// </summary>
        private ITrainingNetworkMonitoring trainingNetworkMonitoring;
        private IAvatarInfoManager avatarInfoManager;
        private IAssetInstanceManager assetInstanceManager;
        private IUserAvatarManager userAvatarManager;
        private ITrainingAnalyticsManager trainingAnalyticsManager;
        private IPanoramaUsedEventDataCollector panoramaUsedEventDataCollector;
        private IMetricManager metricManager; //MPCOM-1481 metrici
        private IBuildConfig buildConfig;

        private bool resumeTrainingOnForeground = false;
        /// <summary>
        /// Non-null only while a warm-up runs. InWarmup and IsWarmUpOrCoolDownActive read it, and
        /// TryCompleteWarmUp sets it back to null.
        /// </summary>
        private WarmupTraining warmUp;
        /// <summary>
        /// Non-null only while a cool-down runs. TryCompleteCoolDown sets it back to null, and
        /// StartCoolDown uses it to avoid creating a second cool-down.
        /// </summary>
        private CooldownTraining coolDown;
        /// <summary>
        /// Set whenever Training raises RiderAdded or RiderRemoved, and cleared by
        /// UpdateRidersListIfNeeded.
        /// </summary>
        private bool needsUpdateRidersList;
        /// <summary>
        /// Set when StartTrainingInternal is called in competitive mode before the multiplayer
        /// server has sent data. UpdateTraining then retries the start every frame once the
        /// training is prepared.
        /// </summary>
        private bool needsStartTraining;
        
        private IOnboardingManager onboardingManager;
        private IMpLogger mpLogger;
        private EventFinishController eventFinishController;

        /// <summary>
        /// Time.time taken in Start. It is the baseline for the power-available ratio.
        /// </summary>
        private float startTime;
        /// <summary>
        /// Seconds of Time.deltaTime added in UpdateTelemetry for each update in which the main
        /// rider's power reading is not NaN.
        /// </summary>
        private float powerAvailableTime;
        /// <summary>
        /// Once any teleport has gone through, later position changes and skips no longer ask for
        /// confirmation.
        /// </summary>
        private bool didUserAlreadyUsedTeleport = false;
        /// <summary>
        /// Makes sure the continue-from-last-position dialog is offered at most once for this
        /// screen.
        /// </summary>
        private bool wasUserAlreadyAskedToTeleportToLastPosition = false;
        /// <summary>
        /// Distance held while the teleport confirmation dialog is open. OnCloseTeleportDialog
        /// applies it if the user accepts and clears it either way.
        /// </summary>
        private double? pendingTeleportDistance = null;
        private bool isWarmupEnabled;
        private bool isCooldownEnabled;
        private RouteSegmentsController routeSegmentsController;
        private RouteClimbsController routeClimbsController;
        private TutorialRidersController tutorialRidersController;
        private PacePartnerRidersController pacePartnerRidersController;
        private IGhostRidersController ghostRidersController;
        private PacePartnerManager pacePartnerManager;

        /// <summary>
        /// Last countdown reported by the server, in milliseconds. The next field holds the server
        /// time it was valid at. The IHandle&lt;TimeToEventStartUpdatedMessage&gt; handler sets
        /// both, but only while the event training is not running.
        /// </summary>
        private int? serverMillisecondsToStart;
        private DateTime? serverMillisecondsToStartUpdateTimestamp;
        private IRouteTrainingScreen Screen => screen as IRouteTrainingScreen;
        public RouteTraining Training => training as RouteTraining;
        private EventRaceDetail OnlineRace => settings.EventData as EventRaceDetail;
        private EventGroupRideDetail GroupRide => settings.GroupRide;
        private GroupRideTraining GroupRideTraining => training as GroupRideTraining;

        public TutorialRidersController TutorialRidersController => tutorialRidersController;
        public PacePartnerManager PacePartnerManager => pacePartnerManager;

        /// <summary>
        /// The online race takes precedence over the group ride. The value is null for a solo route
        /// ride.
        /// </summary>
        private EventDetail EventData => (EventDetail)OnlineRace ?? GroupRide;

        public bool IsClassicRide => settings.IsClassicRide();
        public bool IsRace => settings.IsRace();
        public bool IsGroupRide => settings.IsGroupRide();

        public bool IsPauseAllowed => settings.CanPause();
        public bool TutorialMode => settings.ActivityTrainingType == ActivityTrainingType.Tutorial;
        private bool InWarmup => warmUp != null;
        private bool InCooldown => coolDown != null;
        
        public override bool IsWarmUpOrCoolDownActive => InWarmup || InCooldown;
        protected override bool AllowsTrainingAutoStart => settings.CanAutoStart();

        /// <summary>
        /// Debug tuple read directly from the main rider. It fails if Training or its MainRider is
        /// null.
        /// </summary>
        public (double Ftp, double CareerFtp, double CareerIF) CareerInfoDebugValues => (
                Training.MainRider.EstimatedFtp,
                Training.MainRider.CareerFtp,
                Training.MainRider.CareerIntensityFactor);

        public bool DraftingEnabled => settings.IsDraftingEnabled(userSettingsManager);
        public bool PacePartnerEditAllowed => pacePartnerRidersController?.PacePartnerCount > 0;

        /// <summary>
        /// The "new" indicator on pace partner editing stays visible until the remote settings flag
        /// for in-ride discovery is true.
        /// </summary>
        public bool ShouldShowPacePartnerEditNewIndicator => PacePartnerEditAllowed && !userSettingsManager.GetRemoteSettings().IsFlagTrue("pace-partners-in-ride-discovered");

        /// <summary>
        /// Magnet mode applies only to group rides set to GroupRideMode.Magnet, only while
        /// GroupRideTraining is present, and only when the main rider's id differs from the leader
        /// id. The leader therefore rides normally.
        /// </summary>
        private bool UseMagnetMode
        {
            get
            {
                if (GroupRide?.Mode == GroupRideMode.Magnet)
                {
                    return !GroupRide.LeaderId.Equals(Training?.MainRider?.FirebaseUid)
                        && GroupRideTraining != null;
                }

                return false;
            }
        }

        /// <summary>
        /// Takes into account local time skew between the old start time and a possible new one.
        /// </summary>
        public double SecondsToStart => MillisecondsToStart / 1000;

        /// <summary>
        /// When the server has sent a countdown, this subtracts the synced server time elapsed
        /// since that report. For example, 30000 ms reported at server time T gives 18000 ms at T
        /// plus 12 s. Without a server report it falls back to the event start time. With no event
        /// at all it returns NaN, and every comparison against NaN is false.
        /// </summary>
        private double MillisecondsToStart
        {
            get
            {
                if (serverMillisecondsToStart.HasValue && serverMillisecondsToStartUpdateTimestamp is not null)
                {
                    var millisecondsPassed = (this.serverTimeSync.ServerTimeUtc - this.serverMillisecondsToStartUpdateTimestamp.Value).TotalMilliseconds;
                    return this.serverMillisecondsToStart.Value - millisecondsPassed;
                }
                else if (EventData == null)
                {
                    return double.NaN;
                }
                else
                {
                    return (EventData.StartTimeUtc - this.serverTimeSync.ServerTimeUtc).TotalMilliseconds;
                }
            }
        }

        private Guid TrainingSessionId { get; set; }

        /// <summary>
        /// Set from outside. While the delegate returns true, UpdateGhostRiders skips updating the
        /// ghost riders.
        /// </summary>
        public Func<bool> CurrentlyDraggingPlayerPositionFunc { get; set; }
        
        public override RideScreenVariant RideScreenVariant => TutorialMode ? RideScreenVariant.Tutorial : RideScreenVariant.Route;
        public RideChatController RideChatController => rideChatController;

        /// <summary>
        /// Resolves the services from the IoC container. The panorama collector is built here from
        /// analyticEventManager, which belongs to the base class.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("training");

            deviceSetManager = IoC.Get<DeviceSetManager>();
            onboardingManager = IoC.Get<IOnboardingManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            userAvatarManager = IoC.Get<IUserAvatarManager>();
            routeManager = IoC.Get<IRouteManager>();
            trainingAnalyticsManager = IoC.Get<ITrainingAnalyticsManager>();
            mpLogger = IoC.Get<IMpLogger>();

            panoramaUsedEventDataCollector = new BasicPanoramaUsedEventDataCollector(analyticEventManager);
            
            metricManager = IoC.Get<IMetricManager>();
            buildConfig = IoC.Get<IBuildConfig>();
        }

        /// <summary>
        /// Records the time baseline used for the power ratio. In tutorial mode, the tutorial is
        /// saved as completed as soon as the screen starts, not when it ends. Subscribing to the
        /// messenger here is what lets the IHandle implementations receive messages on the UI
        /// thread.
        /// </summary>
        private void Start()
        {
            startTime = Time.time;

            if (TutorialMode)
            {
                onboardingManager.SaveRideTutorialCompleted();
            }

            messenger?.SubscribeBeginOnUIThread(this);
        }

        /// <summary>
        /// In competitive mode, if the server has already confirmed the rider's finish, nothing is
        /// started. Otherwise a future start time gives warm-up, and a start time already past (or
        /// NaN) gives an immediate StartTraining. For other rides, an accepted teleport-to-friend
        /// offer joins ride chat and returns early, skipping the ban check. Otherwise warm-up runs,
        /// or the continue dialog is offered.
        /// </summary>
        protected override void OnPrepared()
        {
            base.OnPrepared();

            if (IsCompetitiveMode)
            {
                if (this.networkController?.MultiplayerClientDataManager?.IsFinishStatusConfirmed == true)
                {
                    return;
                }
                
                if (this.MillisecondsToStart > 0)
                {
                    StartWarmUp();
                }
                else
                {
                    StartTraining();
                }
            }
            else
            {
                if (this.TryTriggerTeleportToFriendDialog())
                {
                    this.JoinRideChatAsync(RideChatMode.RouteRider).AsyncCall(); // connect to general ride chat when user rides solo
                    return;
                }
                
                if (isWarmupEnabled)
                {
                    StartWarmUp();
                }
                else
                {
                    TryTriggerContinueFromLastPositionDialog();
                }
            }
            
            // Ride chat is joined only when the multiplayer data does not mark the main rider as
            // banned. CheckIfMainRiderIsBanned also removes net riders and updates the screen when
            // the rider is banned.
            if (!this.CheckIfMainRiderIsBanned())
            {
                this.JoinRideChatAsync(RideChatMode.RouteRider).AsyncCall(); // connect to general ride chat when user rides solo
            }
        }

        /// <summary>
        /// The provider calls this back when async data arrives. The callback pushes the refreshed
        /// segment efforts to the segments controller, which may not exist.
        /// </summary>
        protected override void InitTrainingAsyncDataProvider()
        {
            trainingAsyncDataProvider = new TrainingAsyncDataProvider(settings, () =>
            {
                routeSegmentsController?.UpdateSegmentsEfforts(trainingAsyncDataProvider.RouteSegments);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            routeSegmentsController?.OnDestroy();
        }

        /// <summary>
        /// The warm-up and cool-down flags are read from settings combined with user settings
        /// before the base initialization. The event-finish controller receives Training cast to
        /// EventTraining, which is null for plain route rides.
        /// </summary>
        public override void Initialize(TrainingScreenSettings settingsToSet, CancellationToken ct, Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            TrainingSessionId = settingsToSet.SessionId;
            isWarmupEnabled = settingsToSet.IsWarmupEnabled(this.userSettingsManager);
            isCooldownEnabled = settingsToSet.IsCooldownEnabled(this.userSettingsManager);

            base.Initialize(settingsToSet, ct, prepareFinished);

            eventFinishController = gameObject.AddComponent<EventFinishController>();
            eventFinishController.Initialize(RouteData, settingsToSet, this.Training as EventTraining, userSettingsManager,
                signalRAppStateProvider);

            // The segments and climbs controllers are created before Screen.Init because they are
            // passed into it.
            InitRouteSegmentsController();

            InitRouteClimbsController();

            Screen.Init(settingsToSet, ridersUpdateResolver, trainingCareerSessions, careerManager, routeSegmentsController, routeClimbsController, customizationManager, reverseTrialController, eventFinishController, trainingARController, kudosManager, userSettingsManager, routeManager, deviceSetManager);

            InitGhostRidersController();
            InitPacePartnerRidersController();
            InitTutorialRidersController();

            InitVirtualPartners();
            InitVirtualLeader();

            // Runs after the event-finish controller exists, because SetMultiplayer reads its
            // EventFinish and hands it the new network controller.
            SetMultiplayer(settingsToSet.MultiplayerServerInfo);

            playbackHelper = new TrainingPlaybackHelper(trainingARController);

            // Comes after SetMultiplayer so the kudos session gets the current network controller.
            // That controller can be null for tutorials, creator previews and missing server info.
            kudosManager.SetNewSession(this.networkController);
        }

        /// <summary>
        /// Returns null when no recommendation has been loaded. Otherwise it attaches the current
        /// training to the recommendation before returning it.
        /// </summary>
        private RideNextRecommendationViewModel GetRideNext()
        {
            var rideNextRecommendation = trainingAsyncDataProvider.RideNext;
            
            rideNextRecommendation?.SetTrainingInfo(this.Training);
            
            return rideNextRecommendation;
        }

        /// <summary>
        /// Restarts the same route with a countdown, without using the start position from settings
        /// and without forcing the setup screen.
        /// </summary>
        public void RideRouteAgain()
        {
            var trainingSettings = TrainingPrepareSettingsData.CreateRide(settings.Route.RouteOverview.Id, countdownBeforeStart: true, startPositionBasedOnSettings: false, forceTrainingSetupScreen: false);
            StartNextRide(trainingSettings);
        }
        
        public void RideNextRoute(int routeId)
        {
            var trainingSettings = TrainingPrepareSettingsData.CreateRide(routeId, countdownBeforeStart: true, startPositionBasedOnSettings: false, forceTrainingSetupScreen: false);
            StartNextRide(trainingSettings);
        }

        /// <summary>
        /// Creates a workout ride on the given route with a countdown, then hands it to
        /// StartNextRide like the route variants do.
        /// </summary>
        public void RideNextWorkout(int workoutId, int routeId)
        {
            var trainingSettings = TrainingPrepareSettingsData.CreateWorkout(workoutId, routeId, withCountdown: true);
            StartNextRide(trainingSettings);
        }
        
        /// <summary>
        /// rideNextStarted is set before finishing and closing. Close then skips the new FTP
        /// dialog, and ForceClose passes the flag to CompleteActivityProcess. The command for the
        /// next ride is dispatched only after this screen has closed.
        /// </summary>
        private void StartNextRide(TrainingPrepareSettingsData rideNextSettings)
        {
            if (rideNextSettings == null)
            {
                throw new ArgumentException($"{nameof(rideNextSettings)} is required for starting next ride");
            }

            rideNextStarted = true;
            
            FinishTraining();
            Close();

            if (settings != null)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(rideNextSettings));
            }
        }

        /// <summary>
        /// The performance test controller comes first, because the bot-rider initializers later
        /// check IsPerformanceTestActive. The training kind follows the settings: race detail gives
        /// an online race, group ride data gives a group ride, and anything else gives a route
        /// training of the configured activity type.
        /// </summary>
        protected override void InitTraining()
        {
            InitPerformanceTestController();
            
            if (OnlineRace != null)
            {
                training = trainingManager.CreateOnlineRaceTraining(RouteData, trajectory, OnlineRace, TrainingSessionId);
            }
            else if (GroupRide != null)
            {
                training = trainingManager.CreateGroupRideTraining(RouteData, trajectory, GroupRide, TrainingSessionId);
            }
            else
            {
                training = trainingManager.CreateRouteTraining(RouteData, trajectory, settings.ActivityTrainingType, TrainingSessionId);
            }

            // The reality level and drafting are applied as soon as the training exists.
            // TrySetRealityLevel only changes the level when the settings allow it.
            this.TrySetRealityLevel(userSettingsRemote.RealityLevel);
            this.Training.DraftingEnabled = DraftingEnabled;

            Training.RiderAdded += Training_RiderAdded;
            Training.RiderRemoved += Training_RiderRemoved;

            // Riders already in the training are registered here. Riders added later reach
            // ridersUpdateResolver through the RiderAdded handler subscribed just above.
            foreach (var rider in Training.AllRiders)
            {
                ridersUpdateResolver.AddRider(rider);
            }
        }

        /// <summary>
        /// The checker watches the main rider's devices over a two-second window and reports
        /// changes to OnMovingChanged. CheckLongInactivityAndClose and the dialog pedaling checks
        /// also read its state.
        /// </summary>
        protected override void InitMovingChecker()
        {
            motionChecker = new MovingChecker(Training.MainRider, this.deviceSetManager, TimeSpan.FromSeconds(2))
            {
                ActivityChangedAction = OnMovingChanged
            };
        }

        protected override void InitVideo()
        {
            base.InitVideo();

            if (video != null)
            {
                video.Rider = Training?.MainRider;
            }
        }

        /// <summary>
        /// The map also receives the friends list and the group ride leader id, which is null
        /// outside group rides.
        /// </summary>
        protected override void InitMap()
        {
            base.InitMap();

            if (trainingMapController != null)
            {
                trainingMapController.InitTraining(Training, settings.Friends, settings.GroupRide?.LeaderId);
            }
        }

        /// <summary>
        /// Created at most once. Creation needs settings that allow in-ride bot partners, no active
        /// performance test and an existing map controller.
        /// </summary>
        private void InitGhostRidersController()
        {
            if (ghostRidersController is not null)
            {
                return;
            }

            if (!settings.AllowsInRideBotPartners())
            {
                return;
            }
            
            if (IsPerformanceTestActive)
            {
                return;
            }
            
            if (trainingMapController == null)
            {
                return;
            }
            
            this.ghostRidersController = new GhostRidersController(this.Training);
        }

        /// <summary>
        /// Only tutorial rides get a tutorial riders controller, and only one is created.
        /// </summary>
        private void InitTutorialRidersController()
        {
            if (tutorialRidersController is not null)
            {
                return;
            }

            if (!TutorialMode)
            {
                return;
            }

            tutorialRidersController = new TutorialRidersController(Training);
        }
        
        /// <summary>
        /// Uses the same guards as the ghost riders. The pace partner manager is created for the
        /// route and then loads its partners asynchronously, so PacePartnerManager can be non-null
        /// before loading has finished.
        /// </summary>
        private async void InitPacePartnerRidersController()
        {
            if (pacePartnerRidersController is not null)
            {
                return;
            }

            if (!settings.AllowsInRideBotPartners())
            {
                return;
            }
            
            if (IsPerformanceTestActive)
            {
                return;
            }
            
            if (trainingMapController == null)
            {
                return;
            }
            
            this.pacePartnerRidersController = new PacePartnerRidersController(this.Training, this.settings);

            this.pacePartnerManager = new PacePartnerManager(Training.RouteId, true);
            await this.pacePartnerManager.LoadPacePartners();
        }

        /// <summary>
        /// Test riders need the bhm permission, a non-tutorial ride, no existing controller and an
        /// existing map controller.
        /// </summary>
        protected override void InitTestRidersController()
        {
            if (!this.bhm.CanUseTestRiders() || TutorialMode)
                return;

            if (testRidersController != null)
                return;

            if (trainingMapController == null)
                return;

            testRidersController = new RouteTestRidersController(training, userSettingsLocal);
        }

        /// <summary>
        /// Created only when the settings allow route segments and the segment list is non-empty.
        /// </summary>
        private void InitRouteSegmentsController()
        {
            if (routeSegmentsController != null)
                return;

            if (!settings.CanHaveRouteSegments())
                return;

            if (settings.Segments == null)
                return;

            if (settings.Segments.IsNullOrEmpty())
                return;

            routeSegmentsController = new RouteSegmentsController(
                this.Training,
                settings.Segments,
                this.userSettingsManager,
                this.messenger,
                this.routeManager,
                this.bhm
            );

            // A celebration is shown only if segments are visible and the result beats the best or
            // the personal record. A screenshot is taken for every finished segment. It is stored
            // under the segment id for the snapshot step below.
            routeSegmentsController.OnSegmentFinished += (s, segmentResult) =>
            {
                bool displayRRSCelebration = routeSegmentsController.CanShowRouteSegments && (segmentResult.OvercomeBest || segmentResult.OvercomePr);
                trainingARController?.TriggerRouteSegmentCelebration(displayRRSCelebration);
                this.TriggerRouteSegmentAccomplishmentScreenshot(s.Id);
            };

            // An accomplished segment turns the pending screenshot into an uploaded snapshot.
            // Otherwise the screenshot kept for that segment is discarded.
            routeSegmentsController.OnSegmentAccomplishments = (segment, accomplished) =>
            {
                if (accomplished)
                {
                    this.TriggerRouteSegmentAccomplishmentSnapshot(segment).AsyncCall();
                }
                else
                {
                    this.ClearRouteSegmentAccomplishmentScreenshot(segment.Segment.Id);
                }
            };

            // There is no AR controller on a route without video or AR data.
            trainingARController?.SetRouteSegments(routeSegmentsController);
        }

        /// <summary>
        /// Created only when the settings contain a non-empty climb list, and only once.
        /// </summary>
        private void InitRouteClimbsController()
        {
            if (routeClimbsController != null)
            {
                return;
            }

            if (settings.Climbs == null)
            {
                return;
            }

            if (settings.Climbs.IsNullOrEmpty())
                return;

            routeClimbsController = new RouteClimbsController(Training, settings.Climbs, this.messenger, this.routeManager);
        }

        /// <summary>
        /// Runs only when a performance test is active. If initialization throws, the component is
        /// destroyed and the field set to null, so the ride continues without the test.
        /// </summary>
        private void InitPerformanceTestController()
        {
            if (IsPerformanceTestActive == false)
            {
                return;
            }

            try
            {
                performanceTestController = gameObject.AddComponent<PerformanceTestController>();
                performanceTestController.Initialize(RouteData.Id, buildConfig, trainingFrameRateMonitoring);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to initialize performance test controller: {Message}", e.Message);

                if (performanceTestController != null)
                {
                    Destroy(performanceTestController);
                    performanceTestController = null;
                }
            }
        }

        /// <summary>
        /// The excluded set is rebuilt on every call from the current segment riders. Drafting then
        /// uses the slope at the main rider's distance and the main rider's speed.
        /// </summary>
        protected override void UpdateDrafting()
        {
            if (!DraftingEnabled)
                return;

            draftingController?.ExcludedRiderIds.Clear();
            foreach (var rider in Training.SegmentRiders.Values)
                draftingController?.ExcludedRiderIds.Add(rider.Id);
            draftingController?.Update(Training.Route.GetSlope(Training.MainRider.RouteDistance), Training.MainRider.Speed, trainingARController);
        }

        /// <summary>
        /// The virtual leader copies a real rider's avatar when a user id is set. Otherwise it uses
        /// the gender preset recoloured with the main rider's body colour. A forced preset from the
        /// event data takes precedence over the group ride's, and either replaces the avatar. The
        /// leader is added only after the awaits.
        /// </summary>
        private async void InitVirtualLeader()
        {
            if (settings.CanHaveVirtualLeader())
            {
                var vls = GroupRide?.VirtualLeaderSetting;
                if (vls != null)
                {
                    UserAvatarSetup vlSetup = null;

                    // Virtual leader configured as copy
                    if (!String.IsNullOrEmpty(vls.FirebaseUId))
                        vlSetup = await GetRealRiderSetup(vls.FirebaseUId);

                    // Fallback when virtual leader configured from scratch
                    if (vlSetup == null)
                    {
                        var presetData = assetInstanceManager.GetPresetData(VirtualRider.GetAvatarPreset(vls.Gender));

                        vlSetup = new UserAvatarSetupBuilder()
                            .WithPreset(presetData)
                            .Build();

                        var color = Training?.MainRider?.AvatarSetup?.Parts
                            ?.FirstOrDefault(x => x.Category == "body")?.Color;

                        vlSetup.OverrideColors(color, null);
                    }

                    var presetId = vls.Gender == UserGender.Male
                        ? settings.EventData?.ForcePresetMaleId ?? GroupRide?.ForcePresetMaleId
                        : settings.EventData?.ForcePresetFemaleId ?? GroupRide?.ForcePresetFemaleId;
                    if (presetId.HasValue)
                    {
                        vlSetup = assetInstanceManager.ApplyForcedPreset(vlSetup, presetId.Value);
                    }

                    vls.AvatarSetup = vlSetup;
                    vls.Route = Training.Route;

                    var virtualLeader = new VirtualRider(vls);
                    this.Training.AddVirtualRider(virtualLeader);
                }
            }
        }

        /// <summary>
        /// Adds a virtual rider for each configured partner. This needs bot partners to be allowed,
        /// at least one partner, and no performance test.
        /// </summary>
        private void InitVirtualPartners()
        {
            if (!settings.AllowsInRideBotPartners())
            {
                return;
            }
            
            if (settings.VirtualPartners is not { Count: > 0 })
            {
                return;
            }

            if (IsPerformanceTestActive)
            {
                return;
            }

            foreach (var virtualRider in settings.VirtualPartners.Select(vp => PacePartnerRiders.VirtualPartnerRidersFactory.CreateRider(vp, Training.Route, this.assetInstanceManager)))
            {
                Training.AddVirtualRider(virtualRider);
            }
        }

        private async Task<UserAvatarSetup> GetRealRiderSetup(string firebaseUid)
        {
            return await avatarInfoManager.GetAnyUserAvatarSetupAsync(firebaseUid);
        }

        /// <summary>
        /// The first teleport asks for confirmation and cancelling does nothing. The TeleportResult
        /// is discarded here, so failures show no message on this path.
        /// </summary>
        public void SkipToRider(string firebaseUid, bool forceTeleport = false)
        {
            if (didUserAlreadyUsedTeleport)
            {
                this.SkipToRiderOptions(firebaseUid, forceTeleport);
                return;
            }
            
            this.Screen.ShowTeleportConfirmationDialog(confirmAction: () => this.SkipToRiderOptions(firebaseUid, forceTeleport), cancelAction: () => { });
        }

        /// <summary>
        /// Worked example on a 20000 m route: a target at 19950 m is 50 m from the end, under 100,
        /// so the result is RiderAtFinish. Main at 5000 m and target at 5030 m is 30 m apart, under
        /// 50, so RiderTooClose unless forced. An unknown uid gives UnknownFailure.
        /// </summary>
        private TeleportResult SkipToRiderOptions(string firebaseUid, bool forceTeleport = false)
        {
            var targetRider = Training.AllRiders.FirstOrDefault(r => r.FirebaseUid == firebaseUid);
            if (targetRider == null)
            {
                return TeleportResult.UnknownFailure;
            }

            if (Math.Abs(Training.Route.Length - targetRider.RouteDistance) < SkipToRiderDistanceLimitFromFinish)
            {
                return TeleportResult.RiderAtFinish;
            }

            if (!forceTeleport && Math.Abs(Training.MainRider.RouteDistance - targetRider.RouteDistance) < SkipToRiderDistanceLimit)
            {
                return TeleportResult.RiderTooClose;
            }

            didUserAlreadyUsedTeleport = true;
            Training.MainRider.RouteDistance = targetRider.RouteDistance;
            return TeleportResult.Success;
        }

        /// <summary>
        /// No connection is made for tutorials or creator previews. Null server info shows a
        /// warning toast and leaves networkController null, so later null-conditional network calls
        /// do nothing. The controller kind follows the ride type.
        /// </summary>
        private void SetMultiplayer(MultiplayerServerInfo serverInfo)
        {
            if (TutorialMode || training.TrainingType == ActivityTrainingType.CreatorPreview)
            {
                return;
            }
            
            if (serverInfo is null)
            {
                new Toast(I18n.Other.Get("netMultiplayerInitializeFail"), ToastStyle.Warning)
                    .Show();
                return;
            }

            NetworkControllerSetting newSetting = GetNetworkControllerSettings(serverInfo);
            Log.Info("Multiplayer server info has been set: {Uri}", newSetting.MpEndPointUrl);

            if (IsRace)
            {
                networkController = new NetworkControllerRaceRide(training as RaceTraining, eventFinishController.EventFinish, newSetting, this.messenger, this.mpLogger, metricManager);
            }
            else if (IsGroupRide)
            {
                networkController = new NetworkControllerGroupRide(training as GroupRideTraining, serverTimeSync, newSetting, this.messenger, this.mpLogger, metricManager);
            }
            else
            {
                // For solo rides only, the local HideNetRiders setting adds the RidersInfo bit to
                // the connection limitation and keeps any bits already set.
                if (userSettingsManager.GetLocalSettings().HideNetRiders && training is not Sydenor.Backend.Training.GroupRideTraining)
                {
                    newSetting.ConnectionLimitation |= ConnectionLimitationStatus.RidersInfo;
                }

                networkController = new NetworkControllerRide(Training, newSetting, this.messenger, this.mpLogger, metricManager);
            }

            // These subscriptions are removed in EndNetworkConnection before the controller is
            // disposed.
            networkController.MultiplayerClientDataManager.RiderConnected += NetworkController_OnRiderConnected;
            networkController.MultiplayerClientDataManager.RiderRemoved += NetworkController_OnRiderRemoved;
            networkController.ClientConnectionStateChanged += NetworkController_ConnectionStateChanged;
            eventFinishController.SetMultiplayer(networkController);

            trainingNetworkMonitoring = new TrainingNetworkMonitoring(analyticEventManager, this.messenger, networkController.MpSessionMonitor);
        }

        /// <summary>
        /// A redirect disconnect forces a time resync, finishes the training and force-closes
        /// without any confirmation dialogs before showing the client state message. Every other
        /// state change goes to the base handling.
        /// </summary>
        protected override void NetworkController_ConnectionStateChanged(ConnectionStateChangeEventArgs state)
        {
            if (state.ConnectionState == ConnectionStateType.Disconnected && state.DisconnectedReason == DisconnectedReasonType.Redirect)
            {
                serverTimeSync.StartServerTimeSynchronization(forceSync: true);
                FinishTraining();
                ForceClose();
                UIMpClientStateHelper.ShowMpClientStateMessage(state);
            }
            else
            {
                base.NetworkController_ConnectionStateChanged(state);
            }
        }

        /// <summary>
        /// In magnet mode, a leader leaving with Finished status is recorded before the rider is
        /// removed.
        /// </summary>
        private void NetworkController_OnRiderRemoved(NetRider rider)
        {
            if (UseMagnetMode && GroupRideTraining.IsLeader(rider) && rider.Status == RiderStatus.Finished)
            {
                GroupRideTraining.LeaderFinished = true;
            }
            Training.RemoveNetRider(rider);
        }

        private void NetworkController_OnRiderConnected(NetRider rider)
        {
            Training.AddNetRider(rider);
        }

        /// <summary>
        /// Only IRouteRider instances are tracked by the update resolver, but any added rider marks
        /// the list for update.
        /// </summary>
        private void Training_RiderAdded(IRider rider)
        {
            if (rider is IRouteRider routeRider)
            {
                ridersUpdateResolver.AddRider(routeRider);
            }
            needsUpdateRidersList = true;
        }

        private void Training_RiderRemoved(int riderId)
        {
            ridersUpdateResolver.RemoveRider(riderId);
            needsUpdateRidersList = true;
        }

        /// <summary>
        /// Any running warm-up is finished first. Its completion may itself offer the continue
        /// dialog, which is offered at most once. Competitive rides count down the seconds left,
        /// for example 2.4; others use 3. A countdown of zero or less, or settings without
        /// countdown, start immediately.
        /// </summary>
        protected override void DoStartTraining()
        {
            base.DoStartTraining();

            // Stop warmup if it didn't complete by itself
            TryCompleteWarmUp();

            this.TryTriggerContinueFromLastPositionDialog();

            float countdownSeconds = IsCompetitiveMode ? (float)SecondsToStart : RouteCountDownTimeSeconds;

            if (settings.CanCountdown() && countdownSeconds > 0)
            {
                Screen.StartCountDown(Training, countdownSeconds, HandleCountdownUpdate);
            }
            else
            {
                StartTrainingInternal();
            }
        }

        /// <summary>
        /// In competitive mode without server data, the start is deferred and retried from
        /// UpdateTraining. If training.Start returns false, no backup, career session, finish-line
        /// handler or screen update is set up.
        /// </summary>
        private void StartTrainingInternal()
        {
            if (IsCompetitiveMode && !networkController.DataReceived)
            {
                needsStartTraining = true;
                Log.Info("Training (event) cannot be started, because MP server connection is not established yet. Will try to start training later.");
                return;
            }

            needsStartTraining = false;

            if (!training.Start())
            {
                return;
            }
            
            if (backupController != null && !backupController.IsMonitoring)
            {
                backupController.StartMonitoring(training);
            }

            AddCareerSession(training);
            // DoFinishTraining removes this handler again.
            Training.MainRider.FinishLineCrossed += MainRider_FinishLineCrossed;
            playbackHelper?.Resume();
            Screen.SetNewTraining(Training);
            // Warns about a reality level below 100% as soon as the training starts, with no
            // delay.
            StartCoroutine(TryCheckRealityLevelWarning());
        }

        /// <summary>
        /// Ignored unless the settings allow pin dragging. The first move asks for confirmation on
        /// the screen and marks the dialog as open in the app state, so the companion app can
        /// answer it through the DialogAction handler.
        /// </summary>
        public void ChangeMainRiderPosition(double distance)
        {
            if (!settings.CanPinDrag()) return;
            
            if (didUserAlreadyUsedTeleport)
            {
                this.SetMainRiderRouteDistance(distance);
                return;
            }
            
            this.pendingTeleportDistance = distance;
            this.Screen.ShowTeleportConfirmationDialog(confirmAction: () => this.OnCloseTeleportDialog(true), cancelAction: () => this.OnCloseTeleportDialog(false));
            signalRAppStateProvider?.SetTrainingSessionDialog(AppTrainingSessionDialogType.ConfirmTeleport);
        }

        /// <summary>
        /// Also called from the companion-app dialog handler. It closes the app-state dialog in
        /// both cases and applies the pending distance only when the user accepted and a distance
        /// is pending.
        /// </summary>
        public void OnCloseTeleportDialog(bool accepted)
        {
            signalRAppStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.ConfirmTeleport);
            if (accepted && this.pendingTeleportDistance != null)
            {
                this.SetMainRiderRouteDistance(this.pendingTeleportDistance.Value);
            }

            this.pendingTeleportDistance = null;
        }

        /// <summary>
        /// The distance is clamped to between 0 and the route length minus 1 m. On a 12000 m route,
        /// 12500 becomes 11999 and -30 becomes 0. Video updates stay off until half a second has
        /// passed, and DistanceChanged flags the jump to the training.
        /// </summary>
        public void SetMainRiderRouteDistance(double distance)
        {
            didUserAlreadyUsedTeleport = true;
            Training.MainRider.RouteDistance = Math.Max(0, Math.Min(RouteData.RouteOverview.DistanceMeters - 1, distance));
            lastDistanceChanged = DateTime.UtcNow;

            if (video != null)
            {
                video.VideoPlayerControl.AllowUpdate = false;
            }

            this.Training.DistanceChanged = true;
        }

        /// <summary>
        /// Uses the same clamp on the saved last position. Unlike a manual move, it leaves video
        /// updates and DistanceChanged untouched.
        /// </summary>
        private void ResumeFromSavedPosition()
        {
            Training.MainRider.RouteDistance = Math.Max(0, Math.Min(RouteData.RouteOverview.DistanceMeters - 1, RouteData.RouteOverview.LastPosition));
            didUserAlreadyUsedTeleport = true;
        }

        /// <summary>
        /// Confirming the end either moves on to cool-down, when enabled, or closes the screen.
        /// </summary>
        private void EndAction()
        {
            FinishTraining();
            if (isCooldownEnabled)
            {
                StartCoolDown();
            }
            else
            {
                Close();
            }
        }

        public void EndRide()
        {
            EndRide(false);
        }

        /// <summary>
        /// While the training is in progress, the end goes through a confirmation dialog unless
        /// skipped. Otherwise any warm-up is cut off without offering the continue dialog, and
        /// cool-down is completed. The ride-next screen is shown only if the main rider reached the
        /// finish and ride-next is enabled.
        /// </summary>
        public void EndRide(bool skipConfirmDialog = false)
        {
            if (training.InProgress)
            {
                if (skipConfirmDialog)
                {
                    EndAction();
                }
                else
                {
                    Screen.ShowEndTrainingConfirmationDialog(ResumeTraining, EndAction);
                }
            }
            else
            {
                TryCompleteWarmUp(true);
                FinishTraining();
                TryCompleteCoolDown();

                if (Training?.MainRider?.IsAtFinish == true && settings.IsRideNextEnabled(userSettingsManager))
                {
                    ShowRideNext();
                }
                else
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Ignored when already paused or when the settings forbid pausing.
        /// </summary>
        protected override void DoPauseTraining()
        {
            if (training.IsPaused || !IsPauseAllowed)
            {
                return;
            }

            base.DoPauseTraining();
            Screen.PauseRide();
        }

        /// <summary>
        /// Without a recommendation, a failure analytics event is sent and the screen closes
        /// instead.
        /// </summary>
        private void ShowRideNext()
        {
            RideNextRecommendationViewModel viewModel = GetRideNext();

            if (viewModel == null)
            {
                analyticEventManager.CreateEventDataCollector<Sydenor.UI.Training.Analytics.RideNextAnalyticsEventDataCollector>()
                    .WithAction(Sydenor.UI.Training.Analytics.RideNextAnalyticsActionType.FailedToShowDialog)
                    .SendAsync()
                    .AsyncCall();
                Close();
                return;
            }

            Screen.ShowRideNextScreen(viewModel);
        }

        /// <summary>
        /// Resuming here only brings the screen to the front.
        /// </summary>
        protected override void DoResumeTraining()
        {
            Screen.BringToFront();
        }

        /// <summary>
        /// Detaches the finish-line and rider handlers and clears the screen's training before the
        /// base finish. The reverse trial records the ride distance except in tutorials.
        /// </summary>
        protected override void DoFinishTraining()
        {
            if (OnlineRace is { Drafting: true })
            {
                userAvatarManager.ToggleBike().AsyncCall();
            }

            // Only rides whose AR controller passed a panorama report panorama usage.
            if (trainingARController != null && trainingARController.PassedPanorama)
            {
                // this should be the end of the ride after last segment
                panoramaUsedEventDataCollector
                    .withRouteId(RouteData.Id)
                    .withAllowPanorama(userSettingsManager.GetRemoteSettings().AllowPanorama)
                    .withMode(Backend.AnalyticsNew.Model.AnalyticPanoramaModeType.Training)
                    .SendAsync().AsyncCall();
            }
            
            if (trainingARController != null)
            {
                trainingARController.Pause();
            }

            Training.MainRider.FinishLineCrossed -= MainRider_FinishLineCrossed;
            Training.RiderAdded -= Training_RiderAdded;
            Training.RiderRemoved -= Training_RiderRemoved;

            Screen.SetNewTraining(null);

            if (!TutorialMode)
            {
                reverseTrialManager.FinishTraining(Training.MainRider.Distance);
            }
            
            base.DoFinishTraining();
        }

        /// <summary>
        /// Does nothing if a warm-up already exists. The reality-level warning waits two seconds
        /// here, while the main start shows it at once.
        /// </summary>
        public void StartWarmUp()
        {
            if (warmUp != null)
            {
                return;
            }

            warmUp = trainingManager.CreateWarmUpTraining(RouteData, trajectory, TrainingSessionId);
            warmUp.StateChanged += OnTrainingStateChanged;
            warmUp.Start();

            if (trainingARController)
            {
                trainingARController.InWarmUp = true;
            }

            AddCareerSession(warmUp);
            Screen.ShowWarmUp(Training, warmUp, IsCompetitiveMode);
            Screen.SetNewTraining(warmUp);
            StartCoroutine(TryCheckRealityLevelWarning(2));
        }

        /// <summary>
        /// The warm-up is finished and unsubscribed, optionally saved, and reported to analytics
        /// before the field is set to null. onExit suppresses the continue-from-last-position
        /// dialog.
        /// </summary>
        private void TryCompleteWarmUp(bool onExit = false)
        {
            if (warmUp == null)
            {
                return;
            }

            warmUp.Finish(onExit);
            warmUp.StateChanged -= OnTrainingStateChanged;
            CompleteFreeRideActivityProcess(warmUp);
            trainingAnalyticsManager
                .SendActivityCompletedAsync(warmUp, VideoAvailable, ConnectionLimitation, GetPowerAvailableRatio())
                .AsyncCall();
            warmUp = null;

            if (trainingARController)
            {
                trainingARController.InWarmUp = false;
            }

            Screen.HideWarmUp();
            Screen.SetNewTraining(null);
            if (!onExit)
            {
                this.TryTriggerContinueFromLastPositionDialog();
            }
        }

        /// <summary>
        /// The guard matters because UpdateFinishedStatusConfirmed can call this on every frame in
        /// a group ride. Once a cool-down exists, further calls return.
        /// </summary>
        public void StartCoolDown()
        {
            if (coolDown != null)
            {
                return;
            }

            coolDown = trainingManager.CreateCoolDownTraining(RouteData, trajectory, TrainingSessionId);
            coolDown.StateChanged += OnTrainingStateChanged;
            coolDown.Start();

            AddCareerSession(coolDown);
            Screen.ShowCooldown(coolDown, this.eventFinishController, IsRace);
            Screen.SetNewTraining(coolDown);
        }

        /// <summary>
        /// Unlike warm-up, the cool-down is always finished with the exit flag set.
        /// </summary>
        private void TryCompleteCoolDown()
        {
            if (!InCooldown)
            {
                return;
            }

            coolDown.Finish(true);
            trainingAnalyticsManager
                .SendActivityCompletedAsync(coolDown, VideoAvailable, ConnectionLimitation, GetPowerAvailableRatio())
                .AsyncCall();
            CompleteFreeRideActivityProcess(coolDown);
            coolDown.StateChanged -= OnTrainingStateChanged;
            coolDown = null;

            Screen.HideCooldown();
            Screen.SetNewTraining(null);
        }

        /// <summary>
        /// Closes without any dialogs. The order runs: analytics, trainings cleared, network torn
        /// down, activity completed, and the app-state session ended only if the activity was
        /// completed. Dispose runs last.
        /// </summary>
        public void ForceClose()
        {
            Log.Info("Closing training screen");
            base.Close();
            CleanupAfterTrainings();
            EndNetworkConnection();
            CompleteActivityProcess(training, rideNextStarted, out bool activityCompleted);
            if (activityCompleted)
            {
                signalRAppStateProvider?.EndTrainingSessionState();
            }

            pacePartnerRidersController?.Dispose();
            pacePartnerRidersController = null;

            warmUp?.Dispose();
            Training?.Dispose();
            coolDown?.Dispose();
        }

        /// <summary>
        /// A race that the server has not yet confirmed as finished shows its own dialog and stays
        /// open. Outside tutorials, a pending new FTP dialog defers closing and runs ForceClose
        /// afterwards.
        /// </summary>
        public override void Close()
        {
            if (ShowOnlineRaceConfirmDialog())
            {
                return;
            }

            if (!TutorialMode)
            {
                if (!rideNextStarted && TryShowNewFtpDialog(ForceClose))
                {
                    return;
                }
            }

            ForceClose();
        }

        /// <summary>
        /// Makes the gear easier on the bike's shifting controller. Nothing happens when there is
        /// no bike device set or shifting controller.
        /// </summary>
        public override void HandleDecrease()
        {
            deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearEasier);
        }

        public override void HandleIncrease()
        {
            deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearHarder);
        }
        public void MapZoomIn()
        {
            if (trainingMapController != null)
            {
                trainingMapController.ZoomMap(true);
            }
        }

        public void MapZoomOut()
        {
            if (trainingMapController != null)
            {
                trainingMapController.ZoomMap(false);
            }
        }
        /// <summary>
        /// A snapshot of the sorted riders without those already at the finish.
        /// </summary>
        public IList<IRouteRider> GetRidersList() => ridersUpdateResolver.SortedRiders.Where(r => !r.IsAtFinish).ToList();

        public RouteTrainingPausedStatsViewModel GetPausedStats()
        {
            return new RouteTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem);
        }

        /// <summary>
        /// True only for a race whose main rider is at the finish while the race network controller
        /// has not confirmed the finish. In that case the confirmation dialog replaces closing.
        /// </summary>
        private bool ShowOnlineRaceConfirmDialog()
        {
            if (IsRace && Training.MainRider.IsAtFinish && networkController is NetworkControllerRaceRide
                {
                    MultiplayerClientDataManager.IsFinishStatusConfirmed: false
                })
            {
                Screen.ShowEndOnlineRaceConfirmationDialog();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Falls back to BroadCast when there is no network controller.
        /// </summary>
        public ConnectionLimitationStatus ConnectionLimitation => networkController?.MultiplayerClientDataManager.ConnectionLimitation
            ?? ConnectionLimitationStatus.BroadCast;

        /// <summary>
        /// Example: 300 s since Start, with power present for 240 s, gives 0.8. It returns -1 when
        /// no time has elapsed.
        /// </summary>
        public double GetPowerAvailableRatio()
        {
            float time = Time.time - startTime;
            return time > 0 ? powerAvailableTime / time : -1;
        }

        /// <summary>
        /// Ends activity logging and frame-rate monitoring. Analytics are sent in the background
        /// before all trainings are cleared.
        /// </summary>
        private void CleanupAfterTrainings()
        {
            loggingManager.FinishActivity();
            this.EndFrameRateMonitoring();

            this.SendTrainingAndPerformanceAnalyticsAsync().AsyncCall();

            trainingManager.ClearAllTrainings();
        }

        private async Task SendTrainingAndPerformanceAnalyticsAsync()
        {
            // Taken before the awaits, because EndNetworkConnection clears the field meanwhile.
            var networkMonitoring = trainingNetworkMonitoring;
            // Activity analytics are awaited before the performance events, and network monitoring
            // is sent last, tagged with the session id.
            await trainingAnalyticsManager.SendActivityCompletedAsync(this);
            await this.SendPerformanceAnalyticEventsAsync();

            networkMonitoring?.Send(TrainingSessionId);
        }

        /// <summary>
        /// Handlers are detached and the event-finish controller released before the network
        /// controller is disposed. Monitoring is cleared even when there was no network controller.
        /// </summary>
        private void EndNetworkConnection()
        {
            if (networkController != null)
            {
                networkController.MultiplayerClientDataManager.RiderConnected -= NetworkController_OnRiderConnected;
                networkController.MultiplayerClientDataManager.RiderRemoved -= NetworkController_OnRiderRemoved;
                networkController.ClientConnectionStateChanged -= NetworkController_ConnectionStateChanged;
                if (eventFinishController != null)
                {
                    eventFinishController.UnsetMultiplayer();
                }
                networkController.Dispose();
                networkController = null;
            }

            trainingNetworkMonitoring = null;
        }

        /// <summary>
        /// Creator previews get no summary. Each widget's data is gathered through TrySafeExecute
        /// with its own error message. Personal records are skipped in exhibition mode. Route and
        /// tutorial share one view model, races and group rides use the event one, and any other
        /// type throws.
        /// </summary>
        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            if (activity.ActivityType == ActivityTrainingType.CreatorPreview)
            {
                return null;
            }

            List<PersonalRecordItem> personalRecordItems = appSettingsManager.Load().ExhibitionMode
                ? null
                : this.TrySafeExecute(() => personalRecordsManager.AnalyzeActivityForRecords(activity, this.Training.MainRider),
                    "Error while getting personal records widget data for activity summary");

            ActivitySummaryRouteSegmentsViewModel routeSegmentData = this.TrySafeExecute(() =>
            {
                var segments = routeSegmentsController?.CompletedSegments ?? new List<RouteSegmentResult>();
                return new ActivitySummaryRouteSegmentsViewModel(segments);
            }, "Error while getting sydenor route segments widget data for activity summary");

            var careerLevelData = this.TrySafeExecute(() => careerManager.GetCareerLevels(), "Error while getting career level data for activity summary");

            return activity.ActivityType switch
            {
                ActivityTrainingType.Route => new RouteActivitySummaryViewModel(activity, trainingCareerSessions, RouteData, routeSegmentData, personalRecordItems, careerLevelData),
                ActivityTrainingType.Race or ActivityTrainingType.GroupRide => new EventActivitySummaryViewModel
                    (activity, trainingCareerSessions, RouteData, EventData, routeSegmentData, personalRecordItems, careerLevelData, eventFinishController?.EventFinishResults),
                ActivityTrainingType.Tutorial => new RouteActivitySummaryViewModel(activity, trainingCareerSessions, RouteData, routeSegmentData, personalRecordItems, careerLevelData),
                _ => throw new ArgumentOutOfRangeException("ActivityType", $"The controller does not support this type of training activity [Type: {activity.ActivityType}]"),
            };
        }

        /// <summary>
        /// Laps can be created only while the training is running, not on multi-lap routes and not
        /// in tutorials. If Training.Lap returns null, no toast is shown.
        /// </summary>
        public Lap CreateLap()
        {
            if (Training?.State != TrainingState.Running || IsMultiLap || TutorialMode)
            {
                return null;
            }

            Lap newLap = Training.Lap();
            if (newLap == null)
            {
                return null;
            }

            new Toast(I18n.Training.Get("trainingLapCreatedMessageText"), ToastStyle.Info
                .With(iconPath: "Images/Vector/icon-lap")
            ).Show();

            return newLap;
        }

        protected override void HandleCreateLap() => CreateLap();

        /// <summary>
        /// Auto-resumes only outside warm-up and cool-down, on a paused training, when movement
        /// starts and auto-resume is on. Any movement clears the auto-paused flag.
        /// </summary>
        protected override void OnMovingChanged(bool isMoving)
        {
            if (warmUp == null && coolDown == null && training != null && training.IsPaused && isMoving && autoResume)
            {
                ResumeTraining();
            }

            if (isMoving)
            {
                autoPaused = false;
            }
        }

        /// <summary>
        /// The main training does not auto-start during warm-up.
        /// </summary>
        protected override void TryAutoStartTraining()
        {
            if (InWarmup)
            {
                return;
            }
            
            base.TryAutoStartTraining();
        }

        /// <summary>
        /// If UpdateTraining reports the screen was closed for inactivity, warm-up, cool-down and
        /// video control are skipped for this frame.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            UpdateOnlineRaceTimeSync();
            CheckNetworkLatency();
            UpdateFinishedStatusConfirmed();
            UpdateNetworkController();
            UpdateRidersListIfNeeded();

            routeSegmentsController?.UpdateSafe();
            routeClimbsController?.Update();
            UpdateGhostRiders();
            UpdatePacePartnerRiders();
            UpdateTutorialRiders();

            if (UpdateTraining())
            {
                return;
            }

            UpdateWarmup();
            UpdateCooldown();
            UpdateVideoPlayerControl();
        }

        /// <summary>
        /// Example: an event 5 minutes away with sync expiring in 8 minutes triggers a resync. With
        /// 30 s left nothing happens, so the sync is not restarted near the start.
        /// </summary>
        private void UpdateOnlineRaceTimeSync()
        {
            if (IsCompetitiveMode
                && training.IsPrepared && SecondsToStart > 60
                && serverTimeSync.ServerTimeSynchronizationExpiresIn < SyncTimeRefreshTrigger)
            {
                serverTimeSync.StartServerTimeSynchronization();
            }
        }

        protected override void UpdateShiftingControlsVisibility()
        {
            if (Screen == null)
            {
                return;
            }
            Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
        }

        /// <summary>
        /// Example: latency of 700 ms for eleven samples in a row shows the toast and resets the
        /// counter. Video streamed from the network gets a download-video variant of the message.
        /// </summary>
        private void CheckNetworkLatency()
        {
            if (networkController == null)
            {
                return;
            }

            if (DateTime.UtcNow.Ticks - lastLatencyCheckTimestamp < TimeSpan.TicksPerSecond)
            {
                return;
            }
            lastLatencyCheckTimestamp = DateTime.UtcNow.Ticks;

            if (networkController.ClientLatency > MaxClientLatency)
            {
                latencyOverMaximumCounter++;

                if (latencyOverMaximumCounter > LatencyWarningDisplayInterval)
                {
                    string messageKey = "latencyWarning";
                    if (video != null && video.VideoSource == Sys.Video.VideoSource.Stream)
                    {
                        messageKey = "latencyWarningDownloadVideoCycling";
                    } 

                    new Toast(I18n.Training.Get(messageKey), ToastStyle.Warning)
                        .Show();

                    latencyOverMaximumCounter = 0;
                }
            }
            else
            {
                latencyOverMaximumCounter = 0;
            }
        }

        /// <summary>
        /// A race with a confirmed finish and no cool-down closes dialogs, except a new FTP dialog,
        /// clears trainings and starts the cool-down. A group ride starts it when the finish is
        /// confirmed, or when a finish packet was sent more than 4 s ago.
        /// </summary>
        private void UpdateFinishedStatusConfirmed()
        {
            if (IsRace
                && networkController is NetworkControllerRaceRide { MultiplayerClientDataManager.IsFinishStatusConfirmed: true }
                && !InCooldown)
            {
                if (screen.CurrentDialog is NewFtpDialog) return;
                
                Screen.HideCurrentDialog();
                trainingManager.ClearAllTrainings();
                StartCoolDown();
            }
            else if (IsGroupRide && networkController is NetworkControllerGroupRide groupRideController
                && (groupRideController.MultiplayerClientDataManager.IsFinishStatusConfirmed
                    || groupRideController.MultiplayerClientDataManager.FinishPacketTimeStamp != TimeSpan.MinValue
                    && groupRideController.TimeSinceFinishPacketSend(Clock.Now).TotalSeconds > 4))
            {
                StartCoolDown();
            }
        }

        private void UpdateNetworkController()
        {
            networkController?.Update();
        }

        public void UpdateRidersListIfNeeded()
        {
            if (needsUpdateRidersList)
            {
                needsUpdateRidersList = false;
            }
        }

        private void UpdateTutorialRiders()
        {
            if (TutorialMode)
            {
                this.tutorialRidersController?.Update();
            }
        }

        /// <summary>
        /// Ghost riders pause while the user drags the position. The count is re-read from local
        /// settings every frame, so a settings change applies immediately.
        /// </summary>
        private void UpdateGhostRiders()
        {
            if (this.CurrentlyDraggingPlayerPositionFunc?.Invoke() == true)
            {
                return;
            }
            
            if (ghostRidersController is null)
                return;

            ghostRidersController.GhostRidersCount = userSettingsManager.GetLocalSettings().GhostRiderCount;
            ghostRidersController.Update();
        }

        private void UpdatePacePartnerRiders()
        {
            pacePartnerRidersController?.Update();
        }

        /// <summary>
        /// Returns true only when the screen was closed for long inactivity. Otherwise it retries a
        /// deferred start, updates the training and the rider ordering with the leader id (or -1),
        /// and applies auto-pause.
        /// </summary>
        private bool UpdateTraining()
        {
            if (training is null)
            {
                return false;
            }

            if (CheckLongInactivityAndClose())
            {
                return true;
            }

            if (training.IsPrepared && needsStartTraining)
            {
                StartTrainingInternal();
            }

            Training.Update();
            // The resolver hides segment riders only when the segments controller exists and
            // reports that they cannot be shown. AR rider ids come from the AR controller when
            // there is one.
            ridersUpdateResolver.Update(Training.MainRider.Id, GroupRideTraining?.Leader?.Id ?? -1, routeSegmentsController?.CanShowRouteSegmentRiders == false , this.trainingARController?.ArRiders.Keys);
            CheckAndPerformAutoPause();
            return false;
        }

        /// <summary>
        /// Long inactivity finishes the training and closes through Close, so the race and FTP
        /// dialogs can still intervene.
        /// </summary>
        private bool CheckLongInactivityAndClose()
        {
            if (!motionChecker.IsLongInactive)
            {
                return false;
            }

            FinishTraining();
            Close();

            return true;
        }

        /// <summary>
        /// Auto-pause runs only when the settings allow it.
        /// </summary>
        protected override void CheckAndPerformAutoPause()
        {
            if (settings?.CanAutoPause() == true)
            {
                base.CheckAndPerformAutoPause();
            }
        }

        /// <summary>
        /// Only one reverse trial screen is created. The ride is paused, and ending from that
        /// screen finishes and force-closes without further dialogs.
        /// </summary>
        protected override void OnReverseTrialExceeded()
        {
            if (this.reverseTrialScreen != null)
            {
                return;
            }

            PauseTraining();

            reverseTrialScreen = ReverseTrialScreenBase.Create();
            reverseTrialScreen.Controller.SetAsStartUpScreen();
            reverseTrialScreen.EndTrainingClicked += () =>
            {
                FinishTraining();
                ForceClose();
            };

            Screens.Push(this.reverseTrialScreen);
        }

        /// <summary>
        /// Below 45 s to the event start, idle animations are locked. In competitive mode, the main
        /// training starts at 3 s or less, which leaves about that long for its countdown. Without
        /// event data SecondsToStart is NaN, so neither threshold fires.
        /// </summary>
        private void UpdateWarmup()
        {
            if (warmUp == null)
            {
                return;
            }

            warmUp.Update();
            if (SecondsToStart < 45 && trainingARController)
            {
                trainingARController.LockIdleAnimations = true;
            }

            if (IsCompetitiveMode && SecondsToStart <= 3)
            {
                StartTraining();
            }
            else
            {
                signalRAppStateProvider?.UpdateTrainingRideData(warmUp, null);
            }
        }
        private void UpdateCooldown()
        {
            if (coolDown == null)
            {
                return;
            }

            coolDown.Update();
            signalRAppStateProvider?.UpdateTrainingRideData(coolDown, null);
        }

        /// <summary>
        /// Re-enables video updates more than half a second after the last manual position change,
        /// then clears the timestamp.
        /// </summary>
        private void UpdateVideoPlayerControl()
        {
            if (lastDistanceChanged != DateTime.MinValue)
            {
                if (DateTime.UtcNow.Subtract(lastDistanceChanged).TotalSeconds > 0.5)
                {
                    if (video != null)
                    {
                        video.VideoPlayerControl.AllowUpdate = true;
                    }
                    lastDistanceChanged = DateTime.MinValue;
                }
            }
        }

        protected override void UpdateTelemetry()
        {
            base.UpdateTelemetry();

            if (!double.IsNaN(Training.MainRider.GetCurrentValue(SydenorAttribute.Power)))
            {
                powerAvailableTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Crossing the finish line finishes the training and shows a popup that leads to cool-down
        /// or to ending the ride. A backup of the training is then forced when a backup controller
        /// exists.
        /// </summary>
        private void MainRider_FinishLineCrossed(IRouteRider rider)
        {
            FinishTraining();

            screen.ShowFinishedPopUp(isCooldownEnabled ? new Action(StartCoolDown) : new Action(EndRide));


            if (backupController != null)
            {
                backupController.ForceBackup(Training);
            }
        }

        /// <summary>
        /// Warm-up and cool-down activities are saved only when the remote setting asks for it.
        /// </summary>
        private void CompleteFreeRideActivityProcess(FreeRideTraining trainingToFinish)
        {
            if (!userSettingsManager.GetRemoteSettings().SaveWarmupAndCooldownActivity)
            {
                return;
            }

            CompleteActivityProcess(trainingToFinish, true, out bool _);
        }

        /// <summary>
        /// Platforms that can open an external browser open the knowledge-base page directly.
        /// Others show the same address as a QR code dialog.
        /// </summary>
        public void OpenUserBannedLink()
        {
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Sydenor.UI.Common.UIUtils.OpenUrl(@"https://bit.ly/KB-anticheat");
            }
            else
            {
                var qrDialog = UIToolkit.Common.Dialogs.QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(@"https://bit.ly/KB-anticheat", I18n.Get("VisitOurKnowledgeBase")));
                this.screen.ShowDialog(qrDialog);
            }

        }

        /// <summary>
        /// Training starts once the countdown reaches zero, and StartTrainingInternal itself defers
        /// if server data is missing. The returned flag is true only while the screen is on top
        /// and, in competitive mode, after server data has arrived.
        /// </summary>
        private bool HandleCountdownUpdate(float time)
        {
            bool onTop = screen.IsOnTop;

            if (time <= 0)
            {
                StartTrainingInternal();
            }

            // If event, wait until network controller has received server information (OnReceiveMessageFromServer)
            return onTop && ((IsCompetitiveMode && networkController.DataReceived) || !IsCompetitiveMode);
        }

        public override void ShowRideAlert(RideAlertData data)
        {
            this.Screen.ShowRideAlert(data);
        }

        /// <summary>
        /// Offered at most once, and only when the settings make the saved position available. The
        /// pedaling checker is seeded with the motion checker's state, or with true if there is no
        /// motion checker. Both choices re-show the pause screen when the ride is paused.
        /// </summary>
        private void TryTriggerContinueFromLastPositionDialog()
        {
            if (this.wasUserAlreadyAskedToTeleportToLastPosition || !settings.IsContinueFromLastPositionAvailable())
            {
                return;
            }

            var pedalingChecker = new PedalingChecker(deviceSetManager, TimeSpan.Zero);
            pedalingChecker.Reset(motionChecker?.IsActive ?? true);

            this.Screen.InitContinueFromLastPositionDialog(this.training, pedalingChecker,
                onStartOverAction: () => { if (this.IsPaused) this.Screen.PauseRide(); },
                onContinueAction: () =>
                {
                    this.ResumeFromSavedPosition();
                    new Toast(I18n.Get("ContinueRideWarningToast"), ToastStyle.Warning) { CloseButton = false }.Show();
                    if (this.IsPaused) this.Screen.PauseRide();
                });
            this.wasUserAlreadyAskedToTeleportToLastPosition = true;
        }

        /// <summary>
        /// Returns false unless the settings ask for an immediate teleport. Otherwise it shows the
        /// dialog and reports that it took over the start flow. Accepting runs a forced skip to the
        /// friend and shows a toast for the result.
        /// </summary>
        private bool TryTriggerTeleportToFriendDialog()
        {
            if (!this.settings.ImmediateTeleportToUser)
            {
                return false;
            }

            var pedalingChecker = new PedalingChecker(deviceSetManager, TimeSpan.Zero);
            pedalingChecker.Reset(motionChecker?.IsActive ?? true);

            this.Screen.ShowDialog(new TeleportToFriendDialog(training, pedalingChecker,
                startOverAction: () => { if (this.IsPaused) this.Screen.PauseRide(); },
                teleportAction: () => { this.StartCoroutine(
                    TryTeleportToUser(
                        settings.TeleportToUserFirebaseUid,
                        (id) => SkipToRiderOptions(id, true),
                        (TeleportResult tr) => ShowTeleportToast(tr)));
                }), false);

            return true;
        }

        /// <summary>
        /// A successful teleport shows the same warning as continuing from the saved position. Each
        /// failure kind has its own message, and any other result gets a generic one.
        /// </summary>
        private void ShowTeleportToast(TeleportResult result)
        {
            switch (result)
            {
                case TeleportResult.Success:
                    new Toast(Backend.Translation.I18n.Get("ContinueRideWarningToast"), ToastStyle.Warning) { CloseButton = false }.Show();
                    break;
                case TeleportResult.RiderAtFinish:
                    new Toast(Backend.Translation.I18n.Get("FollowFriendFailedRiderAtFinishErrorMessage"), ToastStyle.Warning) { CloseButton = false }.Show();
                    break;
                case TeleportResult.RiderTooClose:
                    new Toast(Backend.Translation.I18n.Get("FollowFriendFailedRiderTooCloseErrorMessage"), ToastStyle.Warning) { CloseButton = false }.Show();
                    break;
                default:
                    new Toast(Backend.Translation.I18n.Get("FollowFriendFailedErrorMessage"), ToastStyle.Warning) { CloseButton = false }.Show();
                    break;
            }
        }

        /// <summary>
        /// Skipped for long-term challenge stages and when the level is already at 100%. An
        /// optional delay in seconds comes before the toast.
        /// </summary>
        private IEnumerator TryCheckRealityLevelWarning(int delay = 0)
        {
            if (settings.AsLongTermChallengeStage)
            {
                yield break;
            }

            if (Mathf.Approximately((float)this.Training.RealityLevel, 1)) // already 100%
            {
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            new Toast(I18n.Get("RealityLevelChangedWarningToast"), ToastStyle.Warning) { CloseButton = false }.Show();
        }

        /// <summary>
        /// Returns true, after removing all net riders and updating the screen, when the
        /// multiplayer data marks the main rider as banned.
        /// </summary>
        private bool CheckIfMainRiderIsBanned()
        {
            if (this.networkController?.MultiplayerClientDataManager?.IsMainRiderBanned == true)
            {
                this.Training?.RemoveAllNetRiders();
                trainingAsyncDataProvider?.SetRiderBanned();
                Screen.HandleUserBanned(this.Training?.MainRider?.Username ?? string.Empty, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applied only when the settings allow changing the reality level. Solo ride connections
        /// then resend the riders info so others see the new level.
        /// </summary>
        private void TrySetRealityLevel(float realityLevel)
        {
            if (settings?.CanChangeRealityLevel() == true)
            {
                Training.RealityLevel = realityLevel;

                if (networkController is NetworkControllerRide networkControllerRide)
                {
                    networkControllerRide.SendRidersInfo();
                }
            }
        }

        /// <summary>
        /// No screenshot is taken without a segment id or AR controller, while a panorama is
        /// selected, or during warm-up or cool-down. The result is stored with the segment id for
        /// later composition.
        /// </summary>
        private void TriggerRouteSegmentAccomplishmentScreenshot(string? segmentId)
        {
            if (string.IsNullOrEmpty(segmentId))
            {
                return;
            }

            if (trainingARController == null || trainingARController.SelectedPanorama != null)
            {
                return;
            }

            if (IsWarmUpOrCoolDownActive)
            {
                return;
            }

            var screenshot = screenshotMaker.TakeScreenshot(trainingARController);
            if (screenshot == null)
            {
                return;
            }

            RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment = (screenshot, segmentId);
        }

        /// <summary>
        /// The stored screenshot must belong to the same segment, otherwise nothing is composed.
        /// The composed image is uploaded in the background with this training's session id.
        /// </summary>
        private async Task TriggerRouteSegmentAccomplishmentSnapshot(RouteSegmentResult? segmentResult)
        {
            if (segmentResult == null)
            {
                return;
            }

            if (RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment.Item2 != segmentResult.Segment.Id)
            {
                Log.Warn("No screenshot taken to compose RRS acomplishment snapshot");
                return;
            }

            var composer = UitkScreensManager.Instance.InstantiateComposer<RouteSegmentAccomplishmentComposer>();
            var rrsImage = await composer.CreateImage(segmentResult);
            if (rrsImage == null)
            {
                return;
            }

            var rsImageInfo = await SnapshotImageInfo.CreateRouteSegmentAccomplishmentImageAsync(rrsImage, training.TrainingSessionId);

            snapshotManager.UploadAccomplishmentImage(rsImageInfo).AsyncCall();
        }

        /// <summary>
        /// The stored screenshot is destroyed and the slot cleared only if it belongs to this
        /// segment.
        /// </summary>
        private void ClearRouteSegmentAccomplishmentScreenshot(string segmentId)
        {
            var composerData = RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment;
            var screenshot = composerData.Item1;
            if (composerData.Item2 == segmentId)
            {
                RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment = (null, null);
                Destroy(screenshot);
            }
        }

        #region CAPTAIN APP HANDLERS

        /// <summary>
        /// Messages without a user id are ignored, and so are all bans while the anticheat-disable
        /// flag is set. Another rider's ban removes only that rider. The main rider's ban removes
        /// every net rider and marks the training as banned.
        /// </summary>
        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            if (string.IsNullOrEmpty(message?.FirebaseUid))
            {
                return;
            }
            
            // With anticheat support disabled, bans are ignored.
            if (this.bhm.GetBool(FeatureFlag.DisableAnticheatSupport))
            {
                return;
            }

            if (!message.IsMainRider)
            {
                Training.RemoveNetRider(message.FirebaseUid);
            }
            else
            {
                Training.RemoveAllNetRiders();
                trainingAsyncDataProvider?.SetRiderBanned();
                this.Training.IsBanned = true;
            }

            Screen.HandleUserBanned(message.UserName, message.IsMainRider);
        }

        /// <summary>
        /// Reapplies the reality level whenever the remote settings change, after the base
        /// handling. Messages without data are ignored.
        /// </summary>
        public override void Handle(UserSettingsRemoteChangedMessage message)
        {
            if (message?.Data is null)
            {
                return;
            }
            
            base.Handle(message);
            this.TrySetRealityLevel(message.Data.RealityLevel);
        }

        /// <summary>
        /// Only accepted while the event training is not running. The server countdown and its
        /// timestamp feed MillisecondsToStart, and the start correction is passed to the training.
        /// </summary>
        void IHandle<TimeToEventStartUpdatedMessage>.Handle(TimeToEventStartUpdatedMessage message)
        {
            if (message is null)
            {
                return;
            }

            if (this.Training is EventTraining eventGroupRideTraining && !eventGroupRideTraining.IsRunning)
            {
                this.serverMillisecondsToStart = message.MillisecondsToStart;
                this.serverMillisecondsToStartUpdateTimestamp = message.ServerMillisecondsToStartUpdateTimestamp;
                eventGroupRideTraining.LocalTimeCorrection = message.CorrectionToStartSeconds;
            }
        }

        /// <summary>
        /// Start requests are ignored in competitive mode. Ending cool-down from the app brings the
        /// screen to the front when cool-down is enabled, then ends without confirmation. Stop goes
        /// through the normal end flow.
        /// </summary>
        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            switch (message.Action)
            {
                case CompAppIncomingActionType.Pause:
                    PauseTraining();
                    break;
                case CompAppIncomingActionType.Resume:
                    ResumeTraining();
                    break;
                case CompAppIncomingActionType.EndCooldown:
                    if (isCooldownEnabled)
                    {
                        Screen.BringToFront();
                    }
                    EndRide(true);
                    break;
                case CompAppIncomingActionType.Start:
                    if (IsCompetitiveMode)
                    {
                        return; //event start is controlled via start time sent by server
                    }
                    StartTraining();
                    break;
                case CompAppIncomingActionType.Stop:
                    EndRide();
                    break;
                case CompAppIncomingActionType.ToggleGui:
                    Screen.CompAppToggleHideUI();
                    break;
                case CompAppIncomingActionType.TakeSnapshot:
                    takeSnapshotManager.TakeManualSnapshotAsync().AsyncCall();
                    break;
                case CompAppIncomingActionType.PacePartnerGroupIncrease:
                    pacePartnerManager?.GroupAdjustRiderPower(increase: true, isExternalCommand: true);
                    break;
                case CompAppIncomingActionType.PacePartnerGroupDecrease:
                    pacePartnerManager?.GroupAdjustRiderPower(increase: false, isExternalCommand: true);
                    break;
            }
        }

        /// <summary>
        /// Anything the base handler consumes returns true first. Pace partner removal is reported
        /// as handled here without further action.
        /// </summary>
        protected override bool HandleCompAppActionMessage(CompAppActionMessage<int> message)
        {
            if (base.HandleCompAppActionMessage(message))
            {
                return true;
            }

            switch (message.Action)
            {
                case CompAppIncomingActionType.PacePartnerRemove:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only pace partner adjust actions with data change a partner's power, marked as coming
        /// from an external command.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppPacePartnerAdjustAction>>.Handle(CompAppActionMessage<CompAppPacePartnerAdjustAction> message)
        {
            if (message.Action != CompAppIncomingActionType.PacePartnerAdjust || message.Data == null)
            {
                return;
            }

            this.pacePartnerManager?.UpdateRiderPower(message.Data.Id, message.Data.Wkg, true);
        }

        /// <summary>
        /// Only teleport confirmation answers are used. Continue accepts the pending teleport and
        /// any other answer declines it.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            if (message.Action != CompAppIncomingActionType.DialogAction)
            {
                return;
            }

            if (message.Data == null)
            {
                return;
            }

            if (message.Data.Type == AppTrainingSessionDialogType.ConfirmTeleport)
            {
                this.OnCloseTeleportDialog(message.Data.Action == CompAppDialogActionType.Continue);
            }
        }

        /// <summary>
        /// Position changes from the app follow the same rules as pin dragging, including the
        /// pin-drag setting and the first-teleport confirmation.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppChangePositionData>>.Handle(CompAppActionMessage<CompAppChangePositionData> message)
        {
            if (message.Action != CompAppIncomingActionType.ChangePosition)
            {
                return;
            }

            if (message.Data == null)
            {
                return;
            }

            this.ChangeMainRiderPosition(message.Data.Distance);
        }


        #endregion CAPTAIN APP HANDLERS
    }
}
