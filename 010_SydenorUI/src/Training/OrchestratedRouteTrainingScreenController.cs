/*
 * Drives the route ride screen on top of an already running training orchestrator. Awake resolves
 * shared managers from the IoC container and takes the orchestrator's feature controllers, and
 * Initialize then binds them to the screen, subscribes to their events and queues the checks that
 * Close runs. The route training controller's state events drive the warm-up, cooldown and finish
 * UI, and the Finished state leads into Close. Close may stop at a dialog, while ForceClose
 * unsubscribes, closes the base screen, builds the activity summary and ends the training. The
 * ride-next methods set rideNextStarted before tearing down, so no summary screen is shown for the
 * ride being left.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Onboarding;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Training.Analytics;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.Map;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.Training.TutorialRiders;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using UnityEngine;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Training
{
    public class OrchestratedRouteTrainingScreenController : BaseTrainingScreenController, IRouteTrainingScreenController
    {
        /// <summary>
        /// Seconds to wait after warm-up starts before the reality level toast is shown. When
        /// warm-up finishes, the toast is shown without a wait.
        /// </summary>
        private const int WarmupRealityLevelWarningDelaySeconds = 2;
        /// <summary>
        /// Checks that Close runs in order until one of them shows a dialog and returns true. Each
        /// check is dequeued before it runs, so it runs at most once for the life of the screen,
        /// even if it returned false.
        /// </summary>
        private Queue<Func<bool>> preCloseActionsQueue = new();
        /// <summary>
        /// Resolved in Awake. Used for pedaling checkers, the shifting controls and the Screen.Init
        /// call.
        /// </summary>
        private DeviceSetManager deviceSetManager;
        private IOnboardingManager onboardingManager;
        private TrainingOrchestrator trainingOrchestrator;
        private IRouteManager routeManager;
        
        /// <summary>
        /// The fields below are filled in Awake from the orchestrator. The ones taken with
        /// TryGetController may be null, so their uses are null-conditional or come after a null
        /// check.
        /// </summary>
        private TeleportOrchestratedController teleportController;
        private RouteTrainingOrchestratedController trainingController;
        private TrainingPreStartOrchestratedController trainingPreStartController;
        private TrainingEndOrchestratedController trainingEndController;
        private TrainingARController arController;
        private PedalingChecker movingChecker;
        private GhostRidersOrchestratedController ghostRidersController;
        private TutorialRidersController tutorialRidersController;
        private RouteSegmentsController routeSegmentsController;
        private EventFinishOrchestratedController eventFinishController;
        private RouteNetworkOrchestratedController networkController;
        private TrainingCareerSessionOrchestratedController trainingCareerSessionController;
        private RouteVideoOrchestratedController videoController;
        private MapOrchestratedController mapController;
        private PacePartnerRidersOrchestratedController pacePartnerRidersController;
        private RidersUpdateResolver updateResolver;
        private KudosOrchestratedController kudosController;
        private ReverseTrialOrchestratedController reverseTrialController;
        private SnapshotsOrchestratedController snapshotsController;
        private AnalyticsOrchestratedController analyticsController;
        private RouteCompAppOrchestratedController compAppController;
        private RideAlertOrchestratedController rideAlertController;
        private RideChatOrchestratedController rideChatController;


        /// <summary>
        /// Tutorial rides get their own screen variant, and every other ride here uses the route
        /// variant.
        /// </summary>
        public override RideScreenVariant RideScreenVariant
            => TutorialMode ? RideScreenVariant.Tutorial : RideScreenVariant.Route;

        /// <summary>
        /// Null when the attached screen does not implement IRouteTrainingScreen, which
        /// UpdateShiftingControlsVisibility checks for.
        /// </summary>
        public IRouteTrainingScreen Screen => screen as IRouteTrainingScreen;
        /// <summary>
        /// Video routes always use the video view, even in focus mode. Otherwise focus mode hides
        /// the map and shows nothing, and the map view is the default.
        /// </summary>
        public TrainingViewMode ViewMode => settings.IsVideoRoute ? TrainingViewMode.Video :
            settings.FocusMode ? TrainingViewMode.None : TrainingViewMode.Map;

        /// <summary>
        /// True only while the training controller is in its WarmUp or Cooldown state, and false
        /// during the main ride and the Finished states.
        /// </summary>
        public bool IsWarmUpOrCoolDownActive => trainingController.State is OrchestratedTrainingState.WarmUp or OrchestratedTrainingState.Cooldown;

        public bool TutorialMode => settings.IsTutorial();

        public bool IsPauseAllowed => settings.CanPause();
        public RouteTraining Training => trainingController.RouteTraining;
        public bool IsClassicRide => settings.IsClassicRide();
        public bool IsGroupRide => settings.IsGroupRide();
        public bool IsCompetitiveMode => settings.IsCompetitiveMode();
        /// <summary>
        /// Without a pace partner controller these three members give null, null and false, so
        /// callers can read them on any ride.
        /// </summary>
        public PacePartnerManager PacePartnerManager => pacePartnerRidersController?.PacePartnerManager;
        public RideChatController RideChatController => rideChatController?.Controller;
        public bool PacePartnerEditAllowed => pacePartnerRidersController?.IsPacePartnerEditAllowed ?? false;
        /// <summary>
        /// The "new" marker is shown until the remote settings flag for discovering pace partners
        /// in a ride is set, and only where editing is allowed.
        /// </summary>
        public bool ShouldShowPacePartnerEditNewIndicator => PacePartnerEditAllowed && 
                                                             !userSettingsManager.GetRemoteSettings().IsFlagTrue("pace-partners-in-ride-discovered");
        /// <summary>
        /// Set from outside this class. Update polls it every frame to pause ghost rider updates
        /// while the player marker is dragged.
        /// </summary>
        public Func<bool> CurrentlyDraggingPlayerPositionFunc { get; set; }

        /// <summary>
        /// Reads 0 when there is no network controller, which is the case for offline and tutorial
        /// rides.
        /// </summary>
        public double SecondsToStart => networkController?.SecondsToStart ?? 0;

        /// <summary>
        /// Reads false before the training exists, so it is safe to call early.
        /// </summary>
        public override bool IsPaused => Training?.IsPaused ?? false;
        public TrainingARController ARController => arController;
        public TrainingMapController MapController => mapController?.TrainingMapController;
        public TutorialRidersController TutorialRidersController => tutorialRidersController;

        /// <summary>
        /// Resolves all managers first, including the ones the base class uses, so they exist even
        /// when no training is active. It only fetches controllers while the orchestrator is
        /// active, and in that case Initialize throws, so the controller fields are never used in
        /// that state.
        /// </summary>
        protected override void Awake()
        {
            screen = GetComponent<RouteTrainingScreen>();
            baseScreen = GetComponent<UitkScreen>();
            messenger = IoC.Get<IEventAggregator>();
            loggingManager = IoC.Get<ILoggingManager>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
            bhm = IoC.Get<Backend.FeatureFlags.IFeatureFlagManager>();
            SetCrashHandlerScreenName("training");
            userProfileManager = IoC.Get<IUserProfileManager>();
            careerManager = IoC.Get<CareerManager>();
            appSettingsManager = IoC.Get<AppSettingsManager>();
            personalRecordsManager = IoC.Get<IPersonalRecordsManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            analyticEventManager = IoC.Get<IAnalyticEventManager>();
            weeklyGoalManager = IoC.Get<Backend.WeeklyGoal.WeeklyGoalManager>();
            deviceSetManager = IoC.Get<DeviceSetManager>();
            onboardingManager = IoC.Get<IOnboardingManager>();
            trainingOrchestrator = IoC.Get<TrainingOrchestrator>();
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            routeManager = IoC.Get<IRouteManager>();

            if (!trainingOrchestrator.IsActive)
            {
                return;
            }

            // The Require calls fetch controllers this class cannot work without. Everything
            // fetched afterward is optional for a given ride type.
            trainingController = trainingOrchestrator.RequireController<RouteTrainingOrchestratedController>();
            trainingPreStartController = trainingOrchestrator.RequireController<TrainingPreStartOrchestratedController>();
            trainingEndController = trainingOrchestrator.RequireController<TrainingEndOrchestratedController>();
            // Only the resolver and the motion checker are kept here, not their owning
            // orchestrated controllers.
            updateResolver = trainingOrchestrator.RequireController<TrainingUpdateResolverOrchestratedController>().UpdateResolver;
            teleportController = trainingOrchestrator.RequireController<TeleportOrchestratedController>();
            trainingCareerSessionController = trainingOrchestrator.RequireController<TrainingCareerSessionOrchestratedController>();
            movingChecker = trainingOrchestrator.RequireController<MotionCheckerOrchestratedController>().MotionChecker;
            arController = trainingOrchestrator.TryGetController<ArOrchestratedController>()?.ArController;
            ghostRidersController = trainingOrchestrator.TryGetController<GhostRidersOrchestratedController>();
            tutorialRidersController = trainingOrchestrator.TryGetController<TutorialRidersOrchestratedController>()?.TutorialRidersController;
            routeSegmentsController = trainingOrchestrator.TryGetController<RouteSegmentsOrchestratedController>()?.RouteSegmentsController;
            eventFinishController = trainingOrchestrator.TryGetController<EventFinishOrchestratedController>();
            networkController = trainingOrchestrator.TryGetController<RouteNetworkOrchestratedController>();
            videoController = trainingOrchestrator.TryGetController<RouteVideoOrchestratedController>();
            mapController = trainingOrchestrator.TryGetController<MapOrchestratedController>();
            pacePartnerRidersController = trainingOrchestrator.TryGetController<PacePartnerRidersOrchestratedController>();
            kudosController = trainingOrchestrator.TryGetController<KudosOrchestratedController>();
            reverseTrialController = trainingOrchestrator.TryGetController<ReverseTrialOrchestratedController>();
            snapshotsController = trainingOrchestrator.TryGetController<SnapshotsOrchestratedController>();
            analyticsController = trainingOrchestrator.TryGetController<AnalyticsOrchestratedController>();
            compAppController = trainingOrchestrator.TryGetController<RouteCompAppOrchestratedController>();
            rideAlertController = trainingOrchestrator.TryGetController<RideAlertOrchestratedController>();
            rideChatController = trainingOrchestrator.TryGetController<RideChatOrchestratedController>();
        }

        /// <summary>
        /// Must run after Awake, and only while the orchestrator is active. The prepare callback is
        /// called from the orchestrator's PreparationCompleted event with its status converted to a
        /// TrainingPreparedResult, and this screen is passed as the second argument.
        /// </summary>
        public override void Initialize(TrainingScreenSettings screenSettings, CancellationToken ct, Action<TrainingPreparedResult, TrainingScreen> prepareFinishedCallback)
        {
            if (!trainingOrchestrator.IsActive)
            {
                throw new Exception("Training Orchestrator is not active. Make sure to start the training before initializing the screen.");
            }

            settings = screenSettings;
            
            trainingOrchestrator.PreparationCompleted += status =>
            {
                prepareFinishedCallback.Invoke(status.ToTrainingPreparedResult(), screen);
            };

            // The ride tutorial is marked completed as soon as its screen is set up, not when the
            // ride ends.
            if (TutorialMode)
            {
                onboardingManager.SaveRideTutorialCompleted();
            }
            
            // The climbs controller is used only to set up the screen, so it is not kept in a
            // field.
            RouteClimbsController routeClimbsController = trainingOrchestrator.TryGetController<RouteClimbsOrchestratedController>()?.RouteClimbsController;
            
            Screen.Init(screenSettings, updateResolver, trainingCareerSessionController.Sessions, careerManager, routeSegmentsController,
                routeClimbsController, customizationManager, reverseTrialController?.Controller, 
                eventFinishController?.EventFinishController, arController, kudosManager, userSettingsManager, 
                routeManager, deviceSetManager);
            
            // Listeners are added after Screen.Init, because several handlers are methods of the
            // screen and go through Screen.
            AddListeners();

            // The order matters. Ride-next is offered first, then confirmation of an unconfirmed
            // online race result, then the new FTP dialog. Example: the first Close shows
            // ride-next and returns. A later Close skips the race check because it returns false,
            // shows the FTP dialog and returns. A third Close finds the queue empty and calls
            // ForceClose.
            preCloseActionsQueue.Enqueue(TryShowRideNext);
            preCloseActionsQueue.Enqueue(TryShowOnlineRaceConfirmDialog);
            preCloseActionsQueue.Enqueue(TryShowNewFtpDialog);
        }

        /// <summary>
        /// Every subscription made here must have a matching removal in RemoveListeners, which
        /// ForceClose calls. The optional controllers are subscribed only when they exist.
        /// </summary>
        private void AddListeners()
        {
            trainingPreStartController.TrainingPreStartReached += TryTriggerTeleportDialogs;
            trainingController.TrainingStateChanged += OnRouteTrainingStateChanged;
            trainingController.StateChanged += OnStateChanged;
            trainingController.LapCreated += ShowLapToast;
            TryAddNetworkListeners();
            TryAddReverseTrialListener();
            TryAddRideAlertListener();
            TryAddCompAppListeners();
        }

        /// <summary>
        /// Competitive rides never offer teleporting to a friend or continuing from a saved
        /// position. Both offers are tried, and each one checks its own once-only condition on the
        /// teleport controller.
        /// </summary>
        private void TryTriggerTeleportDialogs()
        {
            if (settings.IsCompetitiveMode()) return;
            
            TryTriggerTeleportToFriendDialog();
            TryTriggerContinueFromLastPositionDialog();
        }

        /// <summary>
        /// Reacts to the plain training state, which is separate from the orchestrated state
        /// handled by OnStateChanged.
        /// </summary>
        private void OnRouteTrainingStateChanged(ITraining training)
        {
            if (training.State == TrainingState.Paused)
            {
                Screen.PauseRide();
            }

            if (training.State == TrainingState.Running &&
                Screens.GetScreen<TutorialScreen>() == null) // bring to front if not in tutorial screen
            {
                Screen.BringToFront();
            }
        }

        /// <summary>
        /// Each orchestrated state swaps the training that the screen displays. Warm-up and
        /// cooldown show their own trainings, and SetNewTraining(null) goes back to the default
        /// once they end. Finished goes through Close, so the pre-close dialogs still get a chance
        /// to appear.
        /// </summary>
        private void OnStateChanged(OrchestratedTrainingState newState)
        {
            if (newState == OrchestratedTrainingState.WarmUp)
            {
                var warmupTraining = trainingController.WarmUpTraining;
                Screen.ShowWarmUp(trainingController.RouteTraining, warmupTraining, settings.IsCompetitiveMode());
                Screen.SetNewTraining(warmupTraining);
                // During warm-up the reality level toast waits
                // WarmupRealityLevelWarningDelaySeconds. When warm-up finishes below, it is shown
                // at once.
                StartCoroutine(TryCheckRealityLevelWarning(WarmupRealityLevelWarningDelaySeconds));
            }

            if (newState == OrchestratedTrainingState.Training)
            {
                Screen.HideWarmUp();
                Screen.SetNewTraining(null);
            }

            if (newState == OrchestratedTrainingState.WarmUpFinished)
            {
                Screen.SetNewTraining(trainingController.RouteTraining);
                StartCoroutine(TryCheckRealityLevelWarning());
            }

            // The finished pop-up appears only when the main rider has actually reached the finish
            // line. Confirming it asks the end controller to finish the training.
            if (newState == OrchestratedTrainingState.TrainingFinished && Training.MainRider.IsAtFinish)
            {
                screen.ShowFinishedPopUp(() => trainingEndController.FinishTraining());
            }

            if (newState == OrchestratedTrainingState.Cooldown)
            {
                // The screen is brought to the front before the cooldown overlay is shown. A race
                // also passes the event finish controller, when there is one, to the cooldown
                // view.
                Screen.BringToFront();
                var cooldownTraining = trainingController.CooldownTraining;
                Screen.ShowCooldown(cooldownTraining, 
                    eventFinishController?.EventFinishController, 
                    settings.IsRace());
                Screen.SetNewTraining(cooldownTraining);
            }

            if (newState == OrchestratedTrainingState.CooldownFinished)
            {
                Screen.HideCooldown();
                Screen.SetNewTraining(null);
            }
            
            if (newState == OrchestratedTrainingState.Finished)
            {
                Close();
            }
        }

        /// <summary>
        /// A missing network controller gives a warning toast only for a ride that is not a
        /// tutorial and has no multiplayer server info. In every case the method returns without
        /// subscribing.
        /// </summary>
        private void TryAddNetworkListeners()
        {
            if (networkController == null)
            {
                if (!settings.IsTutorial() && settings.MultiplayerServerInfo == null)
                {
                    new Toast(I18n.Other.Get("netMultiplayerInitializeFail"), ToastStyle.Warning).Show();
                }

                return;
            }

            networkController.Disconnected += OnNetworkDisconnected;
            networkController.LatencyWarningReached += OnNetworkLatencyWarningReached;
            // Banned riders are handled directly by the screen. The same method group is removed
            // in RemoveListeners.
            networkController.RiderBanned += Screen.HandleUserBanned;
        }

        /// <summary>
        /// When the server refuses the rider because they are already connected, the screen is
        /// force-closed without the pre-close dialogs. The disconnect UI is still tried afterward
        /// for every reason.
        /// </summary>
        private void OnNetworkDisconnected(MPCommon.Model.ConnectionStateChangeEventArgs state)
        {
            if (state.DisconnectedReason == MPCommon.Model.DisconnectedReasonType.ServerRefusedRiderAlreadyConnected)
            {
                ForceClose();
            }
                            
            TryShowDisconnectUI(state);
        }

        private void OnNetworkLatencyWarningReached()
        {
            // The ?? is evaluated before ?:, so a missing video controller counts as "not
            // streamed" and the generic latency message is used.
            var message = videoController?.IsVideoStreamed ?? false ? 
                I18n.Training.Get("latencyWarningDownloadVideoCycling") :
                I18n.Training.Get("latencyWarning");
            new Toast(message, ToastStyle.Warning).Show(); 
        }

        private void TryAddReverseTrialListener()
        {
            if (reverseTrialController == null)
            {
                return;
            }

            reverseTrialController.TrialExceeded += OnReverseTrialExceeded;
        }

        /// <summary>
        /// Does nothing if a reverse trial screen is already open, so repeated TrialExceeded events
        /// do not stack screens. Otherwise it pauses the ride before pushing the no-meters-left
        /// screen, and the end button there skips the pre-close queue.
        /// </summary>
        protected override void OnReverseTrialExceeded()
        {
            if (Screens.GetScreen<ReverseTrialScreenBase>() != null)
            {
                return;
            } 
            
            PauseTraining();
            var reverseTrialScreen = ReverseTrialScreenBase.Create();
            reverseTrialScreen.Controller.SetAsNoMetersLeftScreen();
            reverseTrialScreen.EndTrainingClicked += () => ForceClose();
            Screens.Push(reverseTrialScreen);
        }
        
        private void TryAddRideAlertListener()
        {
            if (rideAlertController == null)
            {
                return;
            }
            
            // Ride alerts go straight to the screen, and no state is kept here.
            rideAlertController.RideAlertRequested += Screen.ShowRideAlert;
        }
        
        /// <summary>
        /// These companion app requests lead to hiding the UI, teleporting the rider and closing
        /// the teleport dialog. Teleport requests go through ChangeMainRiderPosition, so the
        /// pin-drag and confirmation rules also apply to them.
        /// </summary>
        private void TryAddCompAppListeners()
        {
            if (compAppController == null)
            {
                return;
            }
            
            compAppController.ToggleGuiRequested += Screen.CompAppToggleHideUI;
            compAppController.TeleportRequested += ChangeMainRiderPosition;
            compAppController.CloseTeleportDialogRequested += Screen.HideCurrentDialog;
        }

        /// <returns>true if accepted showing, false otherwise</returns>
        private bool TryShowRideNext()
        {
            // A null Training or rider counts as "not at finish", so ride-next is only offered
            // after finishing the route.
            if (Training?.MainRider?.IsAtFinish != true) return false;
            if (!settings.IsRideNextEnabled(userSettingsManager)) return false;
            var rideNext = trainingOrchestrator.TryGetController<TrainingAsyncDataProviderOrchestratedController>()?.RideNext;
            // Missing ride-next data is reported through an analytics event that is sent in the
            // background. The method then returns false, so Close moves on to the next check in
            // the queue.
            if (rideNext == null)
            {
                analyticEventManager.CreateEventDataCollector<RideNextAnalyticsEventDataCollector>()
                    .WithAction(RideNextAnalyticsActionType.FailedToShowDialog)
                    .SendAsync().AsyncCall();
                return false;
            }
            
            // The ride-next data gets the current training before it is shown, so the next-ride
            // screen can use this ride's information.
            rideNext.SetTrainingInfo(Training);
            Screen.ShowRideNextScreen(rideNext);
            return true;
        }

        /// <summary>
        /// Shows the confirmation only when the network controller reports a race finish status
        /// that is not yet confirmed. Without a network controller it returns false.
        /// </summary>
        private bool TryShowOnlineRaceConfirmDialog()
        {
            if (networkController?.IsRaceFinishedStatusNotConfirmed() == true)
            {
                Screen.ShowEndOnlineRaceConfirmationDialog();
                return true;
            }

            return false;
        }
        
        private bool TryShowNewFtpDialog()
        {
            // Skipped once a next ride has begun and for tutorial activities.
            if (rideNextStarted) return false;
            if (settings.ActivityTrainingType == ActivityTrainingType.Tutorial) return false;
            // The base field training is set to the orchestrated training before the base overload
            // is called. ForceClose is passed as the action for continuing after the FTP dialog.
            training = trainingController.Training;
            return TryShowNewFtpDialog(ForceClose);
        }

        /// <summary>
        /// Runs the queued checks in order, and a check that returns true leaves the screen open
        /// with its dialog. Checks that returned false are already removed, so a later Close
        /// resumes with the checks that are left. When the queue is empty, the screen is
        /// force-closed.
        /// </summary>
        public override void Close()
        {
            while (0 < preCloseActionsQueue.Count)
            {
                if (preCloseActionsQueue.Dequeue().Invoke())
                {
                    return;
                }
            }
            
            ForceClose();
        }

        /// <summary>
        /// Listeners are removed first, so events raised during teardown do not call back into a
        /// closing screen. The summary is built before the orchestrator ends the training, while
        /// its activity and controllers are still available.
        /// </summary>
        public void ForceClose()
        {
            RemoveListeners();
            base.Close();
            TryCreateSummary();
            trainingOrchestrator.EndTraining();
        }

        /// <summary>
        /// Removes exactly the subscriptions made by AddListeners and its TryAdd helpers, using the
        /// same null checks on the optional controllers.
        /// </summary>
        private void RemoveListeners()
        {
            trainingPreStartController.TrainingPreStartReached -= TryTriggerTeleportDialogs;
            trainingController.TrainingStateChanged -= OnRouteTrainingStateChanged;
            trainingController.StateChanged -= OnStateChanged;
            trainingController.LapCreated -= ShowLapToast;

            if (networkController != null)
            {
                networkController.Disconnected -= OnNetworkDisconnected;
                networkController.LatencyWarningReached -= OnNetworkLatencyWarningReached;
                networkController.RiderBanned -= Screen.HandleUserBanned;
            }

            if (reverseTrialController != null)
            {
                reverseTrialController.TrialExceeded -= OnReverseTrialExceeded;
            }

            if (rideAlertController != null)
            {
                rideAlertController.RideAlertRequested -= Screen.ShowRideAlert;
            }

            if (compAppController != null)
            {
                compAppController.ToggleGuiRequested -= Screen.CompAppToggleHideUI;
                compAppController.TeleportRequested -= ChangeMainRiderPosition;
                compAppController.CloseTeleportDialogRequested -= Screen.HideCurrentDialog;
            }
        }

        /// <summary>
        /// After a ride-next start, it only uploads the collected screenshots in the background and
        /// shows no summary. A null summary, for example from a creator preview, also leaves the
        /// screen without a summary.
        /// </summary>
        private void TryCreateSummary()
        {
            if (rideNextStarted)
            {
                snapshotsController?.UploadCollectedScreenshotsAsync().AsyncCall();
                return;
            }
            
            var mainActivity = trainingOrchestrator.RequireController<ActivityUploadOrchestratedController>().MainActivity;
            var summary = CreateSummary(mainActivity);
            if (summary == null)
            {
                return;
            }
            
            // Any companion app controller derived from the comp-app base class receives the
            // summary as well.
            trainingOrchestrator.TryFindFirstController<TrainingCompAppOrchestratedControllerBase>()?.AddSummary(summary);
            var activitySummaryScreen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();

            activitySummaryScreen.Set(summary, settings.FocusMode);
            
            // Outside exhibition mode the app first goes to the dashboard home tab. The summary is
            // then pushed on top of it, so closing the summary returns to the dashboard.
            if (!appSettingsManager.Load().ExhibitionMode)
            {
                Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
            }
            
            Screens.Push(activitySummaryScreen);
        }
        
        /// <summary>
        /// Does nothing unless pin dragging is allowed. After the first teleport has been used, the
        /// rider moves at once. Before that, the companion app dialog is opened next to a
        /// confirmation dialog, and both answers close it, but only confirming moves the rider to
        /// the given distance.
        /// </summary>
        public void ChangeMainRiderPosition(double distance)
        {
            if (!teleportController.CanUsePinDrag)
            {
                return;
            }

            if (teleportController.UsedTeleport)
            {
                teleportController.ChangeMainRiderPosition(distance);
            }
            else
            {
                compAppController.OpenTeleportDialog(distance);
                Screen.ShowTeleportConfirmationDialog(() =>
                {
                    compAppController.CloseTeleportDialog();
                    teleportController.ChangeMainRiderPosition(distance);
                }, () =>
                {
                    compAppController.CloseTeleportDialog();
                });
            }
        }

        /// <summary>
        /// Returns whatever the training controller's TryCreateLap returns. The LapCreated event
        /// then shows the lap toast.
        /// </summary>
        public Lap CreateLap()
        {
            return trainingController.TryCreateLap();
        }

        private void ShowLapToast()
        {
            var toastIcon = ToastStyle.Info.With(null, null, "Images/Vector/icon-lap");
            new Toast(I18n.Training.Get("trainingLapCreatedMessageText"), toastIcon).Show();
        }

        /// <summary>
        /// Starting the main training means finishing the warm-up through the warm-up controller.
        /// </summary>
        public void StartTraining()
        {
            trainingOrchestrator.RequireController<WarmUpOrchestratedController>().FinishWarmUp();
        }

        public override void PauseTraining()
        {
            trainingController.TryPauseTraining();
        }

        public override void ResumeTraining()
        {
            trainingController.TryResumeTraining();
        }

        /// <summary>
        /// During a ride, a confirmation dialog is shown. Its first callback resumes the ride, and
        /// its second finishes the training through the end controller. When no ride is in
        /// progress, the session is finished at once without asking.
        /// </summary>
        public void EndRide()
        {
            if (Training.InProgress) 
            {
                Screen.ShowEndTrainingConfirmationDialog(
                    () =>
                    {
                        screen.HideCurrentDialog();
                        trainingController.TryResumeTraining();
                    },
                    () =>
                    {
                        screen.HideCurrentDialog();
                        trainingEndController.FinishTraining();
                    });
            }
            else
            {
                trainingOrchestrator.RequireController<TrainingSessionEndOrchestratedController>().FinishSessionImmediately();
            }
        }
                
        /// <summary>
        /// Builds a new view model on each call from the current training, career, weekly goal and
        /// unit system.
        /// </summary>
        public RouteTrainingPausedStatsViewModel GetPausedStats()
        {
            return new RouteTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem);
        }

        /// <summary>
        /// Keeps the resolver's sorted order and leaves out riders who have already finished. A new
        /// list is made on each call.
        /// </summary>
        public IList<IRouteRider> GetRidersList()
        {
            return updateResolver.SortedRiders.Where(r => !r.IsAtFinish).ToList();
        }
        
        /// <summary>
        /// Offered only when the teleport controller allows continuing from the saved position,
        /// which it allows once. The pedaling checker has zero delay, and it starts as active when
        /// the shared motion checker is active, or when there is none.
        /// </summary>
        private void TryTriggerContinueFromLastPositionDialog()
        {
            if (!teleportController.CanUseContinueRidingOnce())
            {
                return;
            }
            
            var pedalingChecker = new PedalingChecker(deviceSetManager, TimeSpan.Zero);
            pedalingChecker.Reset(movingChecker?.IsActive ?? true);
            
            Screen.InitContinueFromLastPositionDialog(Training, 
                pedalingChecker, 
                        () =>
                {
                    // Both dialog outcomes pause the screen again if the training is paused, so
                    // closing the dialog does not leave a running-looking screen.
                    if (IsPaused) 
                    {
                        Screen.PauseRide();
                    }
                }, () => {
                    // Accepting the offer moves the rider to the saved position and shows a toast
                    // without a close button.
                    teleportController.ResumeFromSavedPosition();
                    new Toast(I18n.Get("ContinueRideWarningToast"), ToastStyle.Warning){CloseButton = false}.Show();
                    
                    if (IsPaused) 
                    {
                        Screen.PauseRide();
                    }
                });
        }
        
        /// <summary>
        /// Offered at most once per ride, when the teleport controller allows it. Returns true when
        /// the dialog was shown.
        /// </summary>
        private bool TryTriggerTeleportToFriendDialog()
        {
            if (!teleportController.CanUseTeleportToUserOnce())
            {
                return false;
            }
            
            var pedalingChecker = new PedalingChecker(deviceSetManager, TimeSpan.Zero);
            pedalingChecker.Reset(movingChecker?.IsActive ?? true);

            Screen.ShowDialog(
                new TeleportToFriendDialog(
                Training,
                pedalingChecker, 
                () =>
                {
                    if (IsPaused) 
                    {
                        Screen.PauseRide();
                    }
                }, () => {
                    // The teleport runs as a coroutine on this component with the configured
                    // target user. A found rider is reached with forceTeleport set to true, and
                    // ShowTeleportToast reports the outcome.
                    var coroutine = TeleportOrchestratedController.TryTeleportToUser(
                        settings.TeleportToUserFirebaseUid,
                        id => teleportController.SkipToRiderOptions(id, true), 
                        ShowTeleportToast);
                    StartCoroutine(coroutine);
                }), false);

            return true;
        }
        
        /// <summary>
        /// Success shows the same warning toast as continuing from the saved position. A rider at
        /// the finish and a rider too close have their own messages, and any other result shows the
        /// generic failure message.
        /// </summary>
        private void ShowTeleportToast(TeleportResult result)
        {
            switch (result)
            {
                case TeleportResult.Success:
                    new Toast(I18n.Get("ContinueRideWarningToast"), ToastStyle.Warning){CloseButton = false}.Show();
                    break;
                case TeleportResult.RiderAtFinish:
                    new Toast(I18n.Get("FollowFriendFailedRiderAtFinishErrorMessage"), ToastStyle.Warning){CloseButton = false}.Show();
                    break;
                case TeleportResult.RiderTooClose:
                    new Toast(I18n.Get("FollowFriendFailedRiderTooCloseErrorMessage"), ToastStyle.Warning){CloseButton = false}.Show();
                    break;
                default:
                    new Toast(I18n.Get("FollowFriendFailedErrorMessage"), ToastStyle.Warning){CloseButton = false}.Show();
                    break;
            }
        }

        /// <summary>
        /// Shown only when the training's reality level differs from 1, compared as a float with
        /// Mathf.Approximately. For example, 0.5 shows the toast and 1.0 does not. Long-term
        /// challenge stages never show it. The level is checked before the optional wait, not after
        /// it.
        /// </summary>
        private IEnumerator TryCheckRealityLevelWarning(int delay = 0)
        {
            if (settings.AsLongTermChallengeStage)
            {
                yield break;
            }
            
            if (Mathf.Approximately((float)Training.RealityLevel, 1f))
            {
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            new Toast(I18n.Get("RealityLevelChangedWarningToast"), ToastStyle.Warning){CloseButton = false}.Show();
        }
        
        /// <summary>
        /// Runs every frame. Ghost rider updates pause while the player marker is dragged.
        /// Analytics is told whether another UI is above this screen. The local settings and the
        /// shifting controls are refreshed only after shiftingControlsUpdateIntervalInSeconds have
        /// passed since the last refresh.
        /// </summary>
        protected override void Update()
        {
            if (ghostRidersController != null && CurrentlyDraggingPlayerPositionFunc != null)
            {
                if (CurrentlyDraggingPlayerPositionFunc.Invoke())
                {
                    ghostRidersController.PauseUpdate();
                }
                else
                {
                    ghostRidersController.ResumeUpdate();
                }
            }

            analyticsController?.SetIsGuiAbove(!screen.IsOnTop);

            // Local settings are reloaded before the refresh, because
            // UpdateShiftingControlsVisibility depends on them through the base class.
            if (Time.time - lastShiftingControlsUpdateTime > shiftingControlsUpdateIntervalInSeconds)
            {
                userSettingsLocal = userSettingsManager.GetLocalSettings();
                UpdateShiftingControlsVisibility();
                lastShiftingControlsUpdateTime = Time.time;
            }
        }

        /// <summary>
        /// Platforms that can open an external browser open the knowledge base page directly. Other
        /// platforms show a QR dialog with the same address.
        /// </summary>
        public void OpenUserBannedLink()
        {
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                UIUtils.OpenUrl("https://kb.example/anticheat");
            }
            else
            {
                var data = QRDialogViewModelFactory.CreateFromStringUrl("https://kb.example/anticheat", I18n.Get("VisitOurKnowledgeBase"));
                var dialog = UIToolkit.Common.Dialogs.QRDialog.Create(data);
                screen.ShowDialog(dialog, true);
            }
        }

        public void RideRouteAgain()
        {
            // The local settings hides the settings field, so the field is reached through
            // this.settings to reuse the current route's id.
            var settings = TrainingPrepareSettingsData.CreateRide(this.settings.Route.RouteOverview.Id);
            StartNextRide(settings);
        }
        
        public void RideNextRoute(int routeId)
        {
            var settings = TrainingPrepareSettingsData.CreateRide(routeId);
            StartNextRide(settings);
        }
        
        public void RideNextWorkout(int workoutId, int routeId)
        {
            var settings = TrainingPrepareSettingsData.CreateWorkout(workoutId, routeId);
            StartNextRide(settings);
        }
        
        /// <summary>
        /// rideNextStarted must be set before ForceClose, so that TryCreateSummary only uploads
        /// screenshots and no summary screen is shown. The next ride is then started through the
        /// app command dispatcher.
        /// </summary>
        private void StartNextRide(TrainingPrepareSettingsData rideNextSettings)
        {
            if (rideNextSettings == null)
            {
                throw new ArgumentException($"{nameof(rideNextSettings)} is required for starting next ride");
            }

            rideNextStarted = true;
            ForceClose();
            if (settings != null)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(rideNextSettings));
            }
        }

        /// <summary>
        /// Shifts one gear easier through the bike's shifting controller. It does nothing when the
        /// device set or controller is missing. HandleIncrease shifts one gear harder in the same
        /// way.
        /// </summary>
        public override void HandleDecrease()
        {
            deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearEasier);
        }

        public override void HandleIncrease()
        {
            deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearHarder);
        }

        /// <summary>
        /// Takes the screenshot in the background, and does nothing when the ride has no snapshots
        /// controller.
        /// </summary>
        protected override void HandleScreenshot()
        {
            snapshotsController?.TakeManualScreenshotAsync().AsyncCall();
        }

        protected override void HandleKudos()
        {
            kudosController?.SendKudos(MPCommon.Messages.KudosType.Kudos);
        }

        /// <summary>
        /// The first teleport of a ride needs confirmation. Cancelling does nothing, and after a
        /// teleport has been used, later skips go ahead at once.
        /// </summary>
        public void SkipToRider(string firebaseUid, bool forceTeleport = false)
        {
            if (teleportController.UsedTeleport)
            {
                teleportController.SkipToRiderOptions(firebaseUid, forceTeleport);
            }
            else
            {
                Screen.ShowTeleportConfirmationDialog(() => 
                {
                    teleportController.SkipToRiderOptions(firebaseUid, forceTeleport);
                }, () => { }); 
            }
        }
        
        /// <summary>
        /// The ride is torn down fully, including the summary, before the update screen or store is
        /// opened.
        /// </summary>
        public void UpdateApp()
        {
            ForceClose();
            GetComponentInParent<UIController>().OpenUpdateScreenOrStore();
        }

        /// <summary>
        /// Returns null for a missing activity or a creator preview, and TryCreateSummary then
        /// shows no summary. Tutorial and route rides get a route summary, and races and group
        /// rides get an event summary. Any other activity type throws.
        /// </summary>
        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            if (activity == null)
            {
                return null;
            }
            
            if (activity.ActivityType == ActivityTrainingType.CreatorPreview)
            {
                return null;
            }

            // Personal records are not computed in exhibition mode. Each widget's data is gathered
            // through TrySafeExecute with its own error message.
            var personalRecords = appSettingsManager.Load().ExhibitionMode 
                ? null 
                : TrySafeExecute(() =>
                    personalRecordsManager.AnalyzeActivityForRecords(activity, Training.MainRider),
                "Error while getting personal records widget data for activity summary");
            // A null list of segment results is replaced with an empty list, so the segments view
            // model always gets a list.
            var sydenorSegmentsData = TrySafeExecute(() => 
                    new ActivitySummaryRouteSegmentsViewModel(trainingController.RouteTraining.SegmentResults ?? new List<RouteSegmentResult>()),
                "Error while getting sydenor route segments widget data for activity summary");
            var levels = TrySafeExecute(() => careerManager.GetCareerLevels(),
                "Error while getting career level data for activity summary");
            // Group rides take their event data from the group ride settings, and every other ride
            // takes it from the event data.
            var eventData = settings.IsGroupRide() ? settings.GroupRide : settings.EventData;
            ActivitySummaryViewModel summary = activity.ActivityType switch
            {
                 ActivityTrainingType.Tutorial 
                 or ActivityTrainingType.Route =>
                    new RouteActivitySummaryViewModel(
                        activity,
                        trainingCareerSessionController.Sessions,
                        RouteData,
                        sydenorSegmentsData,
                        personalRecords,
                        levels),

                ActivityTrainingType.Race 
                or ActivityTrainingType.GroupRide => new EventActivitySummaryViewModel(
                    activity, 
                    trainingCareerSessionController.Sessions, 
                    RouteData, 
                    eventData,
                    sydenorSegmentsData,
                    personalRecords, levels, 
                    eventFinishController?.EventFinishController.EventFinishResults),

                _ => throw new ArgumentOutOfRangeException(nameof(activity.ActivityType),
                    $"The controller does not support this type of training activity [Type: {activity.ActivityType}]")
            };

            return summary;
        }

        public void MapZoomIn()
        {
            mapController?.TrainingMapController.ZoomMap(true);
        }

        public void MapZoomOut()
        {
            mapController?.TrainingMapController.ZoomMap(false);
        }

        /// <summary>
        /// Returns early when the screen does not implement IRouteTrainingScreen. Otherwise the
        /// controls are shown when the base class says the bike's device set allows shifting
        /// buttons.
        /// </summary>
        protected override void UpdateShiftingControlsVisibility()
        {
            if (Screen == null)
            {
                return;
            }

            Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
        }

        /// <summary>
        /// The level-up snapshot completes at once and does nothing on this screen.
        /// </summary>
        protected override Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Level-up and achievement notifications show nothing on this screen.
        /// </summary>
        protected override void TriggerLevelUpNotification(CareerLevelChange levelChangedInfo)
        {
        }

        protected override void TriggerAchievementCompletedNotification(Backend.Achievement.CareerAchievementData achievement)
        {
        }
        
        /// <summary>
        /// No virtual gear state is sent to the companion app from this screen.
        /// </summary>
        protected override void SendVirtualGearStateToCompApp()
        {
        }

        // The orchestrator creates the training, the motion checker, the test riders and the
        // drafting and runs them; the classic flow that calls these never runs here.
        protected override void InitTraining()
        {
        }

        protected override void InitMovingChecker()
        {
        }

        protected override void InitTestRidersController()
        {
        }

        protected override void OnMovingChanged(bool moving)
        {
        }

        protected override void UpdateDrafting()
        {
        }
        
    }
}
