/*
 * Shows a spectator ride screen that follows other riders instead of recording a ride of its own.
 * Awake resolves services from the IoC container. Only when the training orchestrator is already
 * active does it also look up the spectator, update-resolver, network and optional ride-chat
 * controllers. Initialize then wires the screen to those controllers, can teleport to a requested
 * user, and subscribes to followed-rider changes, session end and rider bans. Close removes those
 * three handlers and ends the training. Awake must run before Initialize, and the orchestrator
 * must be active by then. Hooks meant for the user's own ride are overridden to do nothing, and no
 * activity summary is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using PeldaRia.Analytics;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;

namespace Sydenor.UI.Spectator
{
    public class OrchestratedSpectatorScreenController : BaseTrainingScreenController, ISpectatorScreenController
    {
        public override RideScreenVariant RideScreenVariant => RideScreenVariant.Watch;
        /// <summary>
        /// The main and nearby-riders widgets are laid out with the Route variant, while the screen
        /// itself reports Watch.
        /// </summary>
        public RideScreenVariant MainWidgetScreenVariant => RideScreenVariant.Route;
        public RideScreenVariant NearbyRidersWidgetScreenVariant => RideScreenVariant.Route;
        /// <summary>
        /// Race flag and race time are read from the spectator controller's event state on each
        /// access; nothing is cached here.
        /// </summary>
        public bool IsOnlineRace => spectatorController.IsEvent;
        public double OnlineRaceTime => spectatorController.EventTime;

        /// <summary>
        /// Reads and writes go straight to the spectator controller, so this property holds no
        /// state of its own.
        /// </summary>
        public bool FollowLeader
        {
            get => spectatorController.ShouldFollowLeader;
            set => spectatorController.SetShouldFollowLeader(value);
        }

        public void FollowRider(int id) => spectatorController.FollowRider(id);

        /// <summary>
        /// When no ArOrchestratedController is found, the null-conditional makes this property
        /// null, so callers must check it.
        /// </summary>
        public TrainingARController ARController =>
            trainingOrchestrator.TryGetController<ArOrchestratedController>()?.ArController;

        /// <summary>
        /// The `as` cast yields null if the component is not a SpectatorTrainingScreen; Awake fills
        /// `screen` through GetComponent&lt;SpectatorTrainingScreen&gt;.
        /// </summary>
        private SpectatorTrainingScreen Screen => screen as SpectatorTrainingScreen;

        private TrainingOrchestrator trainingOrchestrator;
        private SpectatorOrchestratedController spectatorController;
        private RidersUpdateResolver updateResolver;
        private SpectatorNetworkOrchestratedController networkController;
        private RideChatOrchestratedController rideChatController;

        protected override void Awake()
        {
            screen = GetComponent<SpectatorTrainingScreen>();
            baseScreen = GetComponent<UitkScreen>();
            messenger = IoC.Get<IEventAggregator>();
            loggingManager = IoC.Get<ILoggingManager>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
            bhm = IoC.Get<IFeatureFlagManager>();
            SetCrashHandlerScreenName("spectator");
            userProfileManager = IoC.Get<IUserProfileManager>();
            careerManager = IoC.Get<CareerManager>();
            appSettingsManager = IoC.Get<AppSettingsManager>();
            personalRecordsManager = IoC.Get<IPersonalRecordsManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            analyticEventManager = IoC.Get<IAnalyticEventManager>();
            weeklyGoalManager = IoC.Get<WeeklyGoalManager>();
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            trainingOrchestrator = IoC.Get<TrainingOrchestrator>();

            // With an inactive orchestrator, Awake stops here and leaves every controller field
            // null. Initialize checks IsActive again and throws before touching them.
            if (trainingOrchestrator.IsActive == false)
            {
                return;
            }

            // The spectator, update-resolver and network controllers are required. Ride chat is
            // looked up with TryFindFirstController and may be null, which is why Initialize
            // passes it with `?.`.
            spectatorController = trainingOrchestrator.RequireController<SpectatorOrchestratedController>();
            updateResolver = trainingOrchestrator.RequireController<SpectatorUpdateResolverOrchestratedController>()
                .UpdateResolver;
            networkController = trainingOrchestrator.RequireController<SpectatorNetworkOrchestratedController>();
            rideChatController = trainingOrchestrator.TryFindFirstController<RideChatOrchestratedController>();
        }

        public override void Initialize(TrainingScreenSettings screenSettings, CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreen> prepareFinishedCallback)
        {
            if (!trainingOrchestrator.IsActive)
            {
                throw new Exception(
                    "Training Orchestrator is not active. Make sure to start the training before initializing the screen.");
            }

            settings = screenSettings;
            // The orchestrator's preparation status is converted to a TrainingPreparedResult and
            // passed, together with this screen, to the caller's callback.
            trainingOrchestrator.PreparationCompleted += preparationStatus =>
                prepareFinishedCallback(preparationStatus.ToTrainingPreparedResult(), screen);

            // When there is no ride-chat controller, rideChatController?.Controller hands the
            // screen null instead of a chat controller.
            Screen.Init(settings, updateResolver, networkController.NetworkController, careerManager,
                networkController.EventFinish, customizationManager, userSettingsManager,
                rideChatController?.Controller);

            // Runs as a coroutine. It picks the rider through FollowRider(string), and its result
            // goes to ShowTeleportToast, which only reacts to failures.
            if (settings.ImmediateTeleportToUser)
            {
                StartCoroutine(TeleportOrchestratedController.TryTeleportToUser(
                    settings.TeleportToUserFirebaseUid,
                    FollowRider,
                    tr => ShowTeleportToast(tr)));
            }

            // The current followed rider is pushed to the screen before the subscription, so the
            // screen starts in sync even if no change event ever fires.
            ShowFollowedRider(spectatorController.FollowedRider);
            spectatorController.FollowedRiderChanged += ShowFollowedRider;
            // When the session ends, Close runs, which also ends the training through the
            // orchestrator.
            spectatorController.SessionEnded += Close;
            networkController.RiderBanned += Screen.HandleUserBanned;
        }

        /// <summary>
        /// Keeps the resolver's sorted order, drops riders already at the finish, and returns a new
        /// list. Changing that list does not affect the resolver.
        /// </summary>
        public IList<IRouteRider> GetRidersList()
        {
            return updateResolver.SortedRiders
                .Where(r => !r.IsAtFinish)
                .ToList();
        }

        /// <summary>
        /// Runs every frame: the no-rider dialog is driven by whether the spectator controller
        /// currently has zero riders.
        /// </summary>
        protected override void Update()
        {
            Screen.HandleNoRiderDialog(spectatorController.Riders.Count == 0);
        }

        /// <summary>
        /// Success is judged only by whether any rider is followed after the call. A null
        /// FollowedRider gives UnknownFailure, and any non-null rider gives Success.
        /// </summary>
        public TeleportResult FollowRider(string firebaseUid)
        {
            spectatorController.FollowRider(firebaseUid);
            return spectatorController.FollowedRider == null ? TeleportResult.UnknownFailure : TeleportResult.Success;
        }

        private void ShowTeleportToast(TeleportResult result)
        {
            // Success shows nothing; every other TeleportResult shows the same warning toast.
            if (result != TeleportResult.Success)
            {
                var toast = new Toast(Backend.Translation.I18n.Get("TeleportToFriendFailedErrorMessage"),
                    ToastStyle.Warning);
                toast.Show();
            }
        }

        private void ShowFollowedRider(IRouteRider rider)
        {
            // Riders that are not SydenorRider reach the screen as null.
            Screen.FollowRider(rider as SydenorRider);
        }

        /// <summary>
        /// The handlers attached in Initialize are detached before EndTraining, so events raised
        /// while training ends no longer reach this screen.
        /// </summary>
        public override void Close()
        {
            spectatorController.FollowedRiderChanged -= ShowFollowedRider;
            spectatorController.SessionEnded -= Close;
            networkController.RiderBanned -= Screen.HandleUserBanned;
            trainingOrchestrator.EndTraining();
            base.Close();
        }

        /// <summary>
        /// This override and the empty ones that follow turn off base-class behaviour for the
        /// user's own ride: training setup, test riders, movement, shifting, drafting, resistance
        /// changes, screenshots and kudos.
        /// </summary>
        protected override void InitTraining()
        {
        }

        protected override void InitTestRidersController()
        {
        }

        protected override void InitMovingChecker()
        {
        }

        protected override void OnMovingChanged(bool moving)
        {
        }

        protected override void UpdateShiftingControlsVisibility()
        {
        }

        protected override void UpdateDrafting()
        {
        }

        public override void HandleIncrease()
        {
        }

        public override void HandleDecrease()
        {
        }

        protected override void HandleScreenshot()
        {
        }

        protected override void HandleKudos()
        {
        }


        /// <summary>
        /// A spectator session builds no activity summary, and the level-up snapshot below
        /// completes at once.
        /// </summary>
        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            return null;
        }

        protected override Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            return Task.CompletedTask;
        }
    }
}
