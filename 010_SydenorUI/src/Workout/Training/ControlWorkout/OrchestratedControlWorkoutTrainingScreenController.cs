/*
 * Runs the orchestrated control-workout ride screen, where a TrainingOrchestrator owns the
 * training and this controller connects the orchestrator's controllers to the screen. Awake
 * resolves services and controllers, Initialize sets up the screen and subscribes to controller
 * events, and the training controller's state changes then drive dialogs, pausing and closing.
 * Closing is staged: each queued pre-close action may open a dialog and stop the close, and that
 * dialog's callback re-enters Close through ContinueClose. Only after the queue is empty are
 * listeners removed, the activity summary shown and the orchestrator's training ended.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MPCommon.Messages;
using MPCommon.Model;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using Sydenor.UI.UIToolkit.ActivitySummary.RatePerceivedEffort;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.Backend.Career;
using PeldaRia.Utils.Threading;
using UnityEngine;
using ScreensNavigationController = Sydenor.UI.Common.ScreenSystem.Screens;

namespace Sydenor.UI.Workout.Training.ControlWorkout
{
    public class OrchestratedControlWorkoutTrainingScreenController : BaseTrainingScreenController, IControlWorkoutTrainingScreenController
    {
        /// <summary>
        /// Each entry returns true when it opened UI that will later call ContinueClose, and false
        /// when there was nothing to show. Entries are dequeued before they run, so each one runs
        /// at most once per screen.
        /// </summary>
        private readonly Queue<Func<bool>> preCloseActionsQueue = new Queue<Func<bool>>();

        private DeviceSetManager deviceSetManager;
        private TrainingOrchestrator trainingOrchestrator;
        private RatePerceivedEffortActivityManager rpeActivityManager;

        private ControlWorkoutTrainingOrchestratedController trainingController;
        private KudosOrchestratedController kudosController;
        private TrainingCareerSessionOrchestratedController trainingCareerSessionController;
        private ReverseTrialOrchestratedController reverseTrialController;
        private RideChatOrchestratedController rideChatController;
        private WorkoutNetworkOrchestratedController networkController;
        private RideAlertOrchestratedController rideAlertController;
        private SnapshotsOrchestratedController snapshotsController;

        /// <summary>
        /// Set while a pre-close dialog is open, so repeated Close calls (for example from the
        /// finish pop-up and a Finished state) return early until ContinueClose clears it.
        /// </summary>
        private bool preCloseActionPending;

        /// <summary>
        /// Null when Awake returned early because the orchestrator was inactive, so IsPaused then
        /// reports false.
        /// </summary>
        private FreeRideTraining Training => trainingController?.ControlWorkoutTraining;
        public override bool IsPaused => Training?.IsPaused ?? false;
        private ControlWorkoutTrainingScreen Screen => screen as ControlWorkoutTrainingScreen;
        public override RideScreenVariant RideScreenVariant => RideScreenVariant.Workout;

        #region Init, Start

        /// <summary>
        /// Services are resolved before the IsActive check, so they are set even when the
        /// controllers are not.
        /// </summary>
        protected override void Awake()
        {
            screen = GetComponent<ControlWorkoutTrainingScreen>();
            baseScreen = GetComponent<UitkScreen>();
            messenger = Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>();
            loggingManager = Caliburn.Micro.IoC.Get<Backend.Logging.ILoggingManager>();
            uiAnalyticsManager = Caliburn.Micro.IoC.Get<Sys.RemoteAnalytics.IUiAnalyticsManager>();
            bhm = Caliburn.Micro.IoC.Get<Backend.FeatureFlags.IFeatureFlagManager>();
            SetCrashHandlerScreenName("workout_training");
            userProfileManager = Caliburn.Micro.IoC.Get<Backend.User.IUserProfileManager>();
            careerManager = Caliburn.Micro.IoC.Get<CareerManager>();
            appSettingsManager = Caliburn.Micro.IoC.Get<AppSettingsManager>();
            personalRecordsManager = Caliburn.Micro.IoC.Get<Backend.PersonalRecords.IPersonalRecordsManager>();
            signalRAppStateProvider = Caliburn.Micro.IoC.Get<Backend.Network.SignalR.AppState.ISignalRAppStateProvider>();
            userSettingsManager = Caliburn.Micro.IoC.Get<Backend.User.IUserSettingsManager>();
            analyticEventManager = Caliburn.Micro.IoC.Get<global::PeldaRia.Analytics.IAnalyticEventManager>();
            weeklyGoalManager = Caliburn.Micro.IoC.Get<Backend.WeeklyGoal.WeeklyGoalManager>();
            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
            deviceSetManager = Caliburn.Micro.IoC.Get<DeviceSetManager>();
            trainingOrchestrator = Caliburn.Micro.IoC.Get<TrainingOrchestrator>();
            rpeActivityManager = Caliburn.Micro.IoC.Get<RatePerceivedEffortActivityManager>();

            // With an inactive orchestrator every controller field stays null, and Initialize will
            // throw.
            if (!trainingOrchestrator.IsActive)
                return;

            // RequireController is used for the two controllers this screen cannot work without.
            // The TryGetController results may be null, which is why AddListeners, RemoveListeners
            // and the handlers check them before use.
            trainingController = trainingOrchestrator.RequireController<ControlWorkoutTrainingOrchestratedController>();
            trainingCareerSessionController = trainingOrchestrator.RequireController<TrainingCareerSessionOrchestratedController>();
            kudosController = trainingOrchestrator.TryGetController<KudosOrchestratedController>();
            reverseTrialController = trainingOrchestrator.TryGetController<ReverseTrialOrchestratedController>();
            rideChatController = trainingOrchestrator.TryGetController<RideChatOrchestratedController>();
            networkController = trainingOrchestrator.TryGetController<WorkoutNetworkOrchestratedController>();
            rideAlertController = trainingOrchestrator.TryGetController<RideAlertOrchestratedController>();
            snapshotsController = trainingOrchestrator.TryGetController<SnapshotsOrchestratedController>();
        }

        public override void Initialize(TrainingScreenSettings screenSettings, System.Threading.CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            if (!trainingOrchestrator.IsActive)
                throw new Exception("Training Orchestrator is not active. Make sure to start the training before initializing the screen.");

            settings = screenSettings;

            // Converts the orchestrator's preparation state into the TrainingPreparedResult the
            // caller expects and passes this screen along with it.
            trainingOrchestrator.PreparationCompleted +=
                state => prepareFinished(state.ToTrainingPreparedResult(), screen);

            Screen.Init(screenSettings, trainingCareerSessionController.Sessions, careerManager, reverseTrialController?.Controller, deviceSetManager,
                customizationManager, kudosManager, userSettingsManager, rideChatController?.Controller);
            screen.SetNewTraining(Training);
            screen.ShowStartTrainingDialog();
            // Queue order sets which dialog comes first: the FTP dialog, then the perceived-effort
            // rating. The first action copies the orchestrated training into the base class's
            // training field before TryShowNewFtpDialog runs, so that method has a training to
            // inspect.
            preCloseActionsQueue.Enqueue(() =>
            {
                training = trainingController.Training;
                return TryShowNewFtpDialog(ContinueClose);
            });
            preCloseActionsQueue.Enqueue(TryShowRatePerceivedEffortScreen);
            AddListeners();
        }

        /// <summary>
        /// Every subscription made here is undone in RemoveListeners, and the null checks are the
        /// same in both methods.
        /// </summary>
        private void AddListeners()
        {
            trainingController.StateChanged += OnStateChanged;
            trainingController.CountdownStarted += OnCountDownStarted;
            trainingController.TrainingStateChanged += OnWorkoutStateChanged;

            if (networkController != null)
                networkController.Disconnected += TryShowDisconnectUI;

            if (reverseTrialController != null)
                reverseTrialController.TrialExceeded += OnReverseTrialExceeded;

            if (rideAlertController != null)
                rideAlertController.RideAlertRequested += ShowRideAlert;
        }

        /// <summary>
        /// Example: the FTP action returns false and the rating action returns true, so the flag is
        /// set and Close returns. When the rating finishes, ContinueClose clears the flag and calls
        /// Close again. The queue is now empty, so the teardown below runs once.
        /// </summary>
        public override void Close()
        {
            if (preCloseActionPending)
                return;

            while (preCloseActionsQueue.Count > 0)
            {
                if (!preCloseActionsQueue.Dequeue().Invoke())
                    continue;

                preCloseActionPending = true;
                return;
            }

            // Listeners are removed before base.Close, so a Finished state raised while the
            // training ends cannot call Close a second time.
            RemoveListeners();
            base.Close();
            TryCreateSummary();
            trainingOrchestrator.EndTraining();
        }

        /// <summary>
        /// Passed as the callback to the pre-close dialogs. It resumes closing with whatever
        /// actions are still in the queue.
        /// </summary>
        private void ContinueClose()
        {
            preCloseActionPending = false;
            Close();
        }

        private void RemoveListeners()
        {
            trainingController.StateChanged -= OnStateChanged;
            trainingController.CountdownStarted -= OnCountDownStarted;
            trainingController.TrainingStateChanged -= OnWorkoutStateChanged;

            if (networkController != null)
                networkController.Disconnected -= TryShowDisconnectUI;

            if (reverseTrialController != null)
                reverseTrialController.TrialExceeded -= OnReverseTrialExceeded;

            if (rideAlertController != null)
                rideAlertController.RideAlertRequested -= ShowRideAlert;
        }

        /// <summary>
        /// Returns false, so Close moves on, when there is no main activity, no rating manager, or
        /// the activity is not waiting for a rating. Otherwise it pushes the rating screen, whose
        /// completion calls ContinueClose.
        /// </summary>
        private bool TryShowRatePerceivedEffortScreen()
        {
            var mainActivity = trainingOrchestrator.RequireController<ActivityUploadOrchestratedController>().MainActivity;

            if (mainActivity == null || rpeActivityManager?.IsAwaitingRating(mainActivity.LocalId) != true)
                return false;

            RatePerceivedEffortScreen rpeScreen = UitkScreensManager.Instance.InstantiateScreen<RatePerceivedEffortScreen>();
            rpeScreen.Set(rpeActivityManager, mainActivity.LocalId, ContinueClose);
            ScreensNavigationController.Push(rpeScreen);
            return true;
        }

        /// <summary>
        /// CreateSummary returns null when there is no main activity. In that case no summary
        /// screen appears, and Close still ends the training.
        /// </summary>
        private void TryCreateSummary()
        {
            var summary = CreateSummary(trainingOrchestrator.RequireController<ActivityUploadOrchestratedController>().MainActivity);

            if (summary == null)
                return;

            trainingOrchestrator.TryFindFirstController<TrainingCompAppOrchestratedControllerBase>()?.AddSummary(summary);
            
            ActivitySummaryScreen screen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();
            screen.Set(summary, settings.FocusMode);
            
            // Outside exhibition mode the app first goes to the dashboard's home tab, so the
            // summary is pushed on top of it and closing the summary returns there. In exhibition
            // mode the summary is pushed onto the current stack.
            if (!appSettingsManager.Load().ExhibitionMode)
                ScreensNavigationController.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
            
            ScreensNavigationController.Push(screen);
        }

        #endregion

        #region Events

        /// <summary>
        /// TrainingFinished only shows a pop-up, and Close runs when the user confirms it. Finished closes
        /// at once without that pop-up.
        /// </summary>
        private void OnStateChanged(OrchestratedTrainingState state)
        {
            switch (state)
            {
                // Hides the start dialog that Initialize showed, once the training is actually
                // running.
                case OrchestratedTrainingState.Training:
                    screen.HideStartTrainingDialog();
                    break;
                case OrchestratedTrainingState.TrainingFinished:
                    screen.ShowFinishedPopUp(Close);
                    break;
                case OrchestratedTrainingState.Finished:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Removes any screens pushed above this one, such as a paused or settings screen, so the
        /// countdown is visible.
        /// </summary>
        private void OnCountDownStarted()
        {
            ScreensNavigationController.PopTo(Screen);
            Screen.HideCurrentDialog();
        }

        /// <summary>
        /// Keeps the screen's paused view in sync when the training pauses from the backend side,
        /// not only from a button on this screen.
        /// </summary>
        private void OnWorkoutStateChanged(Sydenor.Backend.Training.ITraining training)
        {
            if (training.State == TrainingState.Paused)
                Screen.PauseRide();
        }

        /// <summary>
        /// The lookup prevents a second trial screen from being stacked when the event fires again.
        /// Otherwise the ride is paused, and choosing to end the training from that screen goes
        /// through the staged Close.
        /// </summary>
        protected override void OnReverseTrialExceeded()
        {
            if (ScreensNavigationController.GetScreen<ReverseTrialScreenBase>() != null)
                return; // already showing

            PauseTraining();
            var screen = ReverseTrialScreenBase.Create();
            screen.Controller.SetAsNoMetersLeftScreen();
            screen.EndTrainingClicked += () => Close();
            ScreensNavigationController.Push(screen);
        }

        /// <summary>
        /// Ending the session makes the training controller report new states, which then lead to
        /// the finish pop-up or Close through OnStateChanged.
        /// </summary>
        public void EndRide(bool forceEnd = false)
        {
            trainingController.FinishTrainingSession();
        }

        #endregion

        #region Update (Called by Unity)

        /// <summary>
        /// Throttled by the base class's interval fields. Local settings are reloaded and
        /// shifting-control visibility rechecked at most once per interval, not every frame.
        /// </summary>
        protected override void Update()
        {
            if (Time.time - lastShiftingControlsUpdateTime > shiftingControlsUpdateIntervalInSeconds)
            {
                userSettingsLocal = userSettingsManager.GetLocalSettings();
                UpdateShiftingControlsVisibility();
                lastShiftingControlsUpdateTime = Time.time;
            }
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Picks the paused-stats view model from the runtime type of the training. Any other type,
        /// including a null training, throws.
        /// </summary>
        public TrainingPausedStatsViewModel GetPausedStats()
        {
            return Training switch
            {
                PowerControlWorkoutTraining => new PowerControlWorkoutTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem),
                SlopeControlWorkoutTraining => new SlopeControlWorkoutTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem),
                _ => throw new ArgumentOutOfRangeException(nameof(Training), $"The controller does not support this type of training [Type: {Training?.GetType()}]")
            };
        }

        public override void HandleIncrease()
        {
            trainingController.IncreaseTarget();
        }

        public override void HandleDecrease()
        {
            trainingController.DecreaseTarget();
        }

        /// <summary>
        /// The screenshot task is started without being awaited. Nothing happens when no snapshots
        /// controller is registered.
        /// </summary>
        protected override void HandleScreenshot()
        {
            snapshotsController?.TakeManualScreenshotAsync().AsyncCall();
        }

        protected override void HandleKudos()
        {
            kudosController?.SendKudos(KudosType.Kudos);
        }
        
        public void StartTraining()
        {
            trainingController.TryStartTraining();
        }

        public override void PauseTraining()
        {
            trainingController.TryPauseTraining();
        }

        public override void ResumeTraining()
        {
            trainingController.TryResumeTraining();
        }

        #endregion

        /// <summary>
        /// Personal-record analysis runs through TrySafeExecute, so a failure there is reported
        /// under the given message and does not stop the summary from being built.
        /// </summary>
        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            if (activity == null) return null;
            
            List<PersonalRecordItem> records = TrySafeExecute(() =>
                    personalRecordsManager.AnalyzeActivityForRecords(
                        activity, Training.MainRider),
                "Error while getting personal records widget data for activity summary");
            
            // Both supported activity types use the same summary view model. Any other activity
            // type throws instead of producing a summary.
            return activity.ActivityType switch
            {
                ActivityTrainingType.PowerControlWorkout => new ControlWorkoutActivitySummaryViewModel(
                    activity, trainingCareerSessionController.Sessions, settings.Route, records),
                ActivityTrainingType.SlopeControlWorkout => new ControlWorkoutActivitySummaryViewModel(
                    activity, trainingCareerSessionController.Sessions, settings.Route, records),
                _ => throw new ArgumentOutOfRangeException(
                    nameof(activity.ActivityType),
                    $"The controller does not support this type of training activity [Type: {activity.ActivityType}]")
            };
        }

        /// <summary>
        /// Screen is null when this component lacks a ControlWorkoutTrainingScreen. The frequent
        /// Update calls then do nothing.
        /// </summary>
        protected override void UpdateShiftingControlsVisibility()
        {
            if (Screen == null)
                return;

            Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
        }

        protected override bool AreShiftingButtonsEnabled(BikeDeviceSet deviceSet)
        {
            //in sim level2 mode we can control gears level all time (no ERG mode of bike)
            //in other modes we gives user possibility to switch level according to ERG mode of bike

            if (!trainingController.IsInSimControlMode)
                return false;

            // Only in sim control mode does the base class's device-set check decide. In every
            // other mode the buttons stay hidden.
            return base.AreShiftingButtonsEnabled(deviceSet);
        }

        public override void ShowRideAlert(RideAlertData data)
        {
            Screen.ShowRideAlert(data);
        }

        #region Unused when Orchestrated

        /// <summary>
        /// These empty overrides turn the base class's ride hooks into no-ops for this screen.
        /// Training setup and related features come from the orchestrator's controllers instead.
        /// </summary>
        protected override void InitTestRidersController()
        {
        }

        /// <summary>
        /// Returns an already completed task, so any caller that awaits it continues at once.
        /// </summary>
        protected override Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            return Task.CompletedTask;
        }

        protected override void TriggerLevelUpNotification(CareerLevelChange levelChangedInfo)
        {
        }

        protected override void TriggerAchievementCompletedNotification(Backend.Achievement.CareerAchievementData achievement)
        {
        }

        protected override void InitTraining()
        {
        }

        protected override void InitMovingChecker()
        {
        }

        protected override void OnMovingChanged(bool moving)
        {
        }

        protected override void UpdateDrafting()
        {
        }

        protected override void SendVirtualGearStateToCompApp()
        {
            // left blank on purpose
            return;
        }

        #endregion
    }
}
