/*
 * Runs the workout ride screen on top of a training orchestrator that already owns the running
 * training. It takes the orchestrator's controllers, hands them to the WorkoutTrainingScreen, and
 * turns their events into dialogs, pauses and screen navigation. Awake must run before Initialize:
 * Awake collects services and controllers only while the orchestrator is active, and Initialize
 * throws otherwise. Initialize subscribes to controller events and queues pre-close steps. Close
 * runs those steps one at a time, and each step can hold the close until its UI calls
 * ContinueClose; once the queue is empty, Close unsubscribes, builds the activity summary and ends
 * the training.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BelsadexForUnity;
using MPCommon.Messages;
using MPCommon.Model;
using Sydenor.Backend;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.Backend.Tutorial;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Training;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using Sydenor.UI.UIToolkit.ActivitySummary.RatePerceivedEffort;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Training.WorkoutTutorial;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;
using UnityEngine;
using Screens = Sydenor.UI.Common.ScreenSystem.Screens;

namespace Sydenor.UI.Workout.Training
{
    public class OrchestratedWorkoutTrainingScreenController: BaseTrainingScreenController, IWorkoutTrainingScreenController
    {
        /// <summary>
        /// Steps that Close runs before teardown, in the order Initialize queues them. A step
        /// returns true when it has shown UI that will later call ContinueClose, and false when it
        /// had nothing to show.
        /// </summary>
        private readonly Queue<Func<bool>> preCloseActionsQueue = new Queue<Func<bool>>();

        private DeviceSetManager deviceSetManager;
        private TrainingOrchestrator trainingOrchestrator;
        private RatePerceivedEffortActivityManager rpeActivityManager;

        private WorkoutTrainingOrchestratedController trainingController;
        private KudosOrchestratedController kudosController;
        private WorkoutFtpTestOrchestratedController ftpTestController;
        private WorkoutTutorialOrchestratedController workoutTutorialController;
        private WorkoutEffortController workoutEffortController;
        private TrainingCareerSessionOrchestratedController trainingCareerSessionController;
        private ReverseTrialOrchestratedController reverseTrialController;
        private RideChatOrchestratedController rideChatController;
        private WorkoutNetworkOrchestratedController networkController;
        private RideAlertOrchestratedController rideAlertController;
        private SnapshotsOrchestratedController snapshotsController;

        /// <summary>
        /// Set while a pre-close step's UI is open. While set, Close neither dequeues more steps
        /// nor tears down; ContinueClose clears it.
        /// </summary>
        private bool preCloseActionPending;

        /// <summary>
        /// IsFtpTest depends only on the orchestrator providing an FTP test controller.
        /// IsWorkoutTutorialEligible only needs a tutorial controller, while IsWorkoutTutorial also
        /// requires that it started as a tutorial.
        /// </summary>
        public bool IsFtpTest => ftpTestController != null;
        public bool IsWorkoutTutorial => workoutTutorialController?.HasStartedAsWorkoutTutorial ?? false;
        public bool IsWorkoutTutorialEligible => workoutTutorialController != null;
        public RideTutorialScenario WorkoutTutorialScenario => workoutTutorialController?.Scenario;
        /// <summary>
        /// When Awake skipped controller lookup because the orchestrator was inactive, the screen
        /// reports not paused instead of failing.
        /// </summary>
        public override bool IsPaused => trainingController?.Training.IsPaused ?? false;
        public override RideScreenVariant RideScreenVariant => RideScreenVariant.Workout;
        /// <summary>
        /// Null when the component in screen is not a WorkoutTrainingScreen, which
        /// UpdateShiftingControlsVisibility checks for.
        /// </summary>
        private WorkoutTrainingScreen Screen => screen as WorkoutTrainingScreen;

        /// <summary>
        /// Resolves shared services into base-class fields first, so they are set even when the
        /// orchestrator is inactive. In that case it returns early and leaves every controller
        /// field null, and Initialize then throws before using any of them.
        /// </summary>
        protected override void Awake()
        {
            screen = GetComponent<WorkoutTrainingScreen>();
            baseScreen = GetComponent<UitkScreen>();

            messenger = IoC.Get<IEventAggregator>();
            loggingManager = IoC.Get<ILoggingManager>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
            bhm = IoC.Get<IFeatureFlagManager>();

            SetCrashHandlerScreenName("workout_training");

            userProfileManager = IoC.Get<IUserProfileManager>();
            careerManager = IoC.Get<CareerManager>();
            appSettingsManager = IoC.Get<AppSettingsManager>();
            personalRecordsManager = IoC.Get<IPersonalRecordsManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            analyticEventManager = IoC.Get<IAnalyticEventManager>();
            weeklyGoalManager = IoC.Get<WeeklyGoalManager>();

            deviceSetManager = IoC.Get<DeviceSetManager>();
            trainingOrchestrator = IoC.Get<TrainingOrchestrator>();
            rpeActivityManager = IoC.Get<RatePerceivedEffortActivityManager>();

            if (!trainingOrchestrator.IsActive)
                return;

            // These three are mandatory and go through RequireController. The controllers below
            // are optional features fetched with TryGetController, so they may be null; later code
            // null-checks them or subscribes only when they are present.
            trainingController = trainingOrchestrator.RequireController<WorkoutTrainingOrchestratedController>();
            // Stores the inner WorkoutEffortController that the orchestrated wrapper exposes, not
            // the wrapper itself.
            workoutEffortController = trainingOrchestrator.RequireController<WorkoutEffortOrchestratedController>()
                .Controller;
            trainingCareerSessionController =
                trainingOrchestrator.RequireController<TrainingCareerSessionOrchestratedController>();

            kudosController = trainingOrchestrator.TryGetController<KudosOrchestratedController>();
            ftpTestController = trainingOrchestrator.TryGetController<WorkoutFtpTestOrchestratedController>();
            workoutTutorialController = trainingOrchestrator.TryGetController<WorkoutTutorialOrchestratedController>();
            reverseTrialController = trainingOrchestrator.TryGetController<ReverseTrialOrchestratedController>();
            rideChatController = trainingOrchestrator.TryGetController<RideChatOrchestratedController>();
            networkController = trainingOrchestrator.TryGetController<WorkoutNetworkOrchestratedController>();
            rideAlertController = trainingOrchestrator.TryGetController<RideAlertOrchestratedController>();
            snapshotsController = trainingOrchestrator.TryGetController<SnapshotsOrchestratedController>();
        }

        public override void Initialize(TrainingScreenSettings newSettings, CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            if (!trainingOrchestrator.IsActive)
                throw new Exception(
                    "Training Orchestrator is not active. Make sure to start the training before initializing the screen.");

            settings = newSettings;
            // Converts the orchestrator's preparation status and reports it together with this
            // screen to the caller's callback.
            trainingOrchestrator.PreparationCompleted += preparationStatus =>
                prepareFinished(preparationStatus.ToTrainingPreparedResult(), screen);

            // Optional features that are absent reach the screen as null controllers.
            Screen!.Init(
                newSettings,
                trainingCareerSessionController.Sessions,
                careerManager,
                workoutEffortController,
                reverseTrialController?.Controller,
                ftpTestController?.Controller,
                deviceSetManager,
                kudosManager,
                userSettingsManager,
                rideChatController?.Controller
            );

            screen.SetNewTraining(trainingController.WorkoutTraining);
            // This start dialog stays up until OnStateChanged reports the Training state.
            screen.ShowStartTrainingDialog();

            // Queue order fixes the close sequence: the new FTP dialog is considered before the
            // perceived effort survey, and each is offered at most once.
            preCloseActionsQueue.Enqueue(TryShowNewFtpDialog);
            preCloseActionsQueue.Enqueue(TryShowPerceivedEffortSurvey);

            // RemoveListeners mirrors these subscriptions one for one and runs only when Close
            // actually tears down.
            AddListeners();
        }

        private void AddListeners()
        {
            trainingController.StateChanged += OnStateChanged;
            trainingController.CountdownStarted += OnCountDownStarted;
            trainingController.TrainingStateChanged += OnWorkoutStateChanged;

            if (ftpTestController != null)
                ftpTestController.FtpTestFinished += OnFtpTestFinished;
            if (workoutTutorialController != null)
                workoutTutorialController.TutorialRequested += Screen!.InitTutorial;
            if (networkController != null)
                networkController.Disconnected += TryShowDisconnectUI;
            if (reverseTrialController != null)
                reverseTrialController.TrialExceeded += OnReverseTrialExceeded;
            if (rideAlertController != null)
                rideAlertController.RideAlertRequested += ShowRideAlert;
        }

        public override void Close()
        {
            // Example: on the first Close, TryShowNewFtpDialog returns true, which sets the flag
            // and ends the loop. When the dialog later calls ContinueClose, Close runs again and
            // dequeues the survey step. If that returns false, the queue is empty and teardown
            // proceeds. A Close call arriving while a step is pending returns without doing
            // anything.
            while (!preCloseActionPending && 0 < preCloseActionsQueue.Count)
            {
                if (preCloseActionsQueue.Dequeue()())
                    preCloseActionPending = true;
            }

            if (preCloseActionPending) return;

            // EndTraining is called last, after TryCreateSummary has read the main activity and
            // session data from the orchestrator's controllers.
            RemoveListeners();
            base.Close();
            
            TryCreateSummary();
            trainingOrchestrator.EndTraining();
        }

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

            if (ftpTestController != null)
                ftpTestController.FtpTestFinished -= OnFtpTestFinished;
            if (workoutTutorialController != null)
                workoutTutorialController.TutorialRequested -= Screen!.InitTutorial;
            if (networkController != null)
                networkController.Disconnected -= TryShowDisconnectUI;
            if (reverseTrialController != null)
                reverseTrialController.TrialExceeded -= OnReverseTrialExceeded;
            if (rideAlertController != null)
                rideAlertController.RideAlertRequested -= ShowRideAlert;
        }

        /// <summary>
        /// Only these three states matter here. TrainingFinished lets the finished pop-up decide
        /// when to close, Finished closes directly, and all other states are ignored.
        /// </summary>
        private void OnStateChanged(OrchestratedTrainingState state)
        {
            switch (state)
            {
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

        private void OnCountDownStarted()
        {
            // Clears any tutorial screen stacked above this one and any open dialog once the
            // countdown begins.
            Screens.PopAbove(Screen, s => s is WorkoutTutorialScreen);
            Screen!.HideCurrentDialog();
        }

        private void OnWorkoutStateChanged(ITraining training)
        {
            // Only entering Paused is reflected on the screen; other state changes are ignored
            // here.
            if (training.State == TrainingState.Paused)
                Screen.PauseRide();
        }

        protected override void OnReverseTrialExceeded()
        {
            // Guards against stacking a second reverse trial screen if the event fires again.
            if (Screens.GetScreen<ReverseTrialScreenBase>() != null)
                return;

            PauseTraining();

            // This local shadows the screen field. Ending the training from it goes through Close,
            // so the pre-close steps still run.
            var screen = ReverseTrialScreenBase.Create();
            screen.Controller.SetAsNoMetersLeftScreen();
            screen.EndTrainingClicked += () => Close();
            Screens.Push(screen);
        }

        private void OnFtpTestFinished(WorkoutFtpTestResult result)
        {
            // Returns to this screen before showing the result dialog.
            Screens.PopTo(Screen);

            var newFtp = result.Ftp;
            // The old FTP is cast to int for the dialog, which drops any fractional part. The
            // first button starts the cooldown and carries a Timeout of 30; the second ends the
            // ride.
            var oldFtp = trainingController.WorkoutTraining.MainRider.Ftp;

            var dialog = new NewFtpDialog(newFtp, (int)oldFtp, false, true,
                I18n.Get("FtpTestFinishedDialogTitle"),
                I18n.Get("FtpTestFinishedDialogText"), new NewFtpDialog.NewFtpDialogButtonSetting
                {
                    Text = I18n.Get("FtpTestFinishedDialogStartCooldown"),
                    Action = ftpTestController.RunCooldownOnFtpTestFinish,
                    Timeout = 30
                },
                new NewFtpDialog.NewFtpDialogButtonSetting
                {
                    Text = I18n.Get("FtpTestFinishedDialogButton"),
                    Action = () => EndRide(forceEnd: true)
                });

            // A second result dialog replaces the first one. The replacement is logged as an error
            // at most once per app run.
            if (screen.CurrentDialog is NewFtpDialog)
            {
                UitkScreenController.Log.OncePerApp("NewFtpDialogReplacement")
                    ?.Error("NewFtpDialog is getting hidden by another NewFtpDialog");
                screen.HideCurrentDialog();
            }

            Screen.ShowDialog(dialog, false);

            // Stores the time of this FTP test in local user settings.
            userSettingsManager.SaveLocalSettings(
                d => d.LastFtpTestDate = DateTime.Now);
        }

        /// <summary>
        /// In sim control mode the button shifts to an easier gear; if there is no bike device set
        /// or shifting controller, nothing happens. Otherwise it lowers the workout's resistance.
        /// </summary>
        public override void HandleDecrease()
        {
            if (trainingController.IsInSimControlMode)
            {
                deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearEasier);
                return;
            }

            workoutEffortController.DecreaseResistance();
        }

        /// <summary>
        /// Same split as HandleDecrease: a harder gear in sim control mode, otherwise more
        /// resistance.
        /// </summary>
        public override void HandleIncrease()
        {
            if (trainingController.IsInSimControlMode)
            {
                deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearHarder);
                return;
            }

            workoutEffortController.IncreaseResistance();
        }

        protected override void HandleScreenshot()
        {
            // With no snapshots controller, manual screenshots are ignored. Otherwise the capture
            // is started without being awaited here.
            var controller = snapshotsController;
            if (controller == null)
                return;

            controller
                .TakeManualScreenshotAsync()
                .AsyncCall();
        }

        protected override void HandleKudos()
        {
            kudosController?.SendKudos(KudosType.Kudos);
        }

        public void EndRide(bool forceEnd = false)
        {
            trainingController.FinishTrainingSession();
        }

        protected override void Update()
        {
            // Throttles the settings read and the shifting controls refresh. For example, with an
            // interval of 1 s and a last refresh at 10.0 s, the next refresh happens on the first
            // frame where Time.time is past 11.0.
            if (Time.time - lastShiftingControlsUpdateTime > shiftingControlsUpdateIntervalInSeconds)
            {
                userSettingsLocal = userSettingsManager.GetLocalSettings();
                UpdateShiftingControlsVisibility();

                lastShiftingControlsUpdateTime = Time.time;
            }
        }

        public void SwitchControlMode()
        {
            trainingController.SwitchControlMode();
            // Refreshes visibility at once so the buttons follow the new mode without waiting for
            // the next throttled Update.
            UpdateShiftingControlsVisibility();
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

        public void SkipInterval()
        {
            workoutEffortController.SkipSegment();
        }

        private bool TryShowNewFtpDialog()
        {
            // FTP tests get their own result dialog in OnFtpTestFinished, so this step reports
            // nothing to show.
            if (IsFtpTest) return false;

            // Sets the base training field before calling the base overload, which receives
            // ContinueClose to resume closing.
            this.training = trainingController.Training;
            return TryShowNewFtpDialog(ContinueClose);
        }

        private bool TryShowPerceivedEffortSurvey()
        {
            var activityManager = trainingOrchestrator.RequireController<ActivityUploadOrchestratedController>();
            var activity = activityManager.MainActivity;
            // Shown only when a main activity exists and the rating manager says it is still
            // awaiting a rating. A null manager makes the comparison fail, so the step is skipped.
            if (activity is null || rpeActivityManager?.IsAwaitingRating(activity.LocalId) != true)
                return false;

            var screen = UitkScreensManager.Instance.InstantiateScreen<RatePerceivedEffortScreen>();
            screen.Set(rpeActivityManager, activity.LocalId, ContinueClose);
            Screens.Push(screen);
            return true;
        }

        /// <summary>
        /// Returns without navigating when no summary could be built.
        /// </summary>
        private void TryCreateSummary()
        {
            var activity = CreateSummary(
                trainingOrchestrator
                    .RequireController<ActivityUploadOrchestratedController>()
                    .MainActivity);

            if (activity == null)
                return;

            // Hands the summary to the first companion-app controller if the orchestrator has one.
            trainingOrchestrator.TryFindFirstController<TrainingCompAppOrchestratedControllerBase>()
                ?.AddSummary(activity);

            var newScreen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();
            newScreen.Set(activity, settings.FocusMode);

            // Outside exhibition mode the dashboard home tab is opened first, and the summary
            // screen is pushed on top of it. In exhibition mode the summary is pushed over the
            // current stack.
            if (appSettingsManager.Load().ExhibitionMode == false)
            {
                Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
            }

            Screens.Push(newScreen);
        }

        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            if (activity == null) return null;
            // Exhibition mode skips personal records. Otherwise the analysis runs inside
            // TrySafeExecute with the given error message.
            var personalRecords = appSettingsManager.Load().ExhibitionMode
                ? null
                : TrySafeExecute(() => personalRecordsManager.AnalyzeActivityForRecords(activity,
                    trainingController.WorkoutTraining.MainRider),
                    "Error while getting personal records widget data for activity summary");

            // Only Workout and WorkoutFtpTest activities are supported; any other type throws
            // ArgumentOutOfRangeException.
            ActivitySummaryViewModel viewModel = activity.ActivityType switch
            {
                ActivityTrainingType.Workout or ActivityTrainingType.WorkoutFtpTest =>
                    new WorkoutActivitySummaryViewModel(
                        activity: activity,
                        sessions: trainingCareerSessionController.Sessions,
                        route: settings.Route,
                        workout: workoutEffortController.ModifiedWorkout,
                        personalRecords,
                    workoutEffortController.EffortData),
                _ => throw new ArgumentOutOfRangeException("ActivityType",
                        $"The controller does not support this type of training activity [Type: {activity.ActivityType}]")
            };
            
            return viewModel;
        }

        public WorkoutTrainingPausedStatsViewModel GetPausedStats()
        {
            // Builds a fresh view model on every call from the live training and the user's unit
            // system.
            return new WorkoutTrainingPausedStatsViewModel(
                trainingController.WorkoutTraining,
                careerManager,
                weeklyGoalManager,
                userProfileManager.GetUser().UnitSystem);
        }

        protected override void UpdateShiftingControlsVisibility()
        {
            // Update can call this before the screen component is resolved.
            if (Screen == null)
                return;
            
            Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
        }

        protected override bool AreShiftingButtonsEnabled(BikeDeviceSet deviceSet)
        {
            // Shifting buttons are hidden outside sim control mode. In sim control mode the base
            // class decides from the bike device set.
            if (!trainingController.IsInSimControlMode)
                return false;

            return base.AreShiftingButtonsEnabled(deviceSet);
        }

        public override void ToggleResumePlay()
        {
            // Pausing and resuming are ignored during FTP tests and when the settings do not allow
            // pausing.
            if (IsFtpTest || !settings.CanPause())
                return;

            if (trainingController.Training.IsPaused)
                trainingController.TryResumeTraining();
            else
                trainingController.TryPauseTraining();
        }

        public override void ShowRideAlert(RideAlertData data)
        {
            Screen.ShowRideAlert(data);
        }

        /// <summary>
        /// Level-up snapshots, level-up and achievement notifications, and virtual gear reporting
        /// are all no-ops on this screen. The snapshot hook returns a completed task so that
        /// callers awaiting it continue at once.
        /// </summary>
        protected override Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            return Task.CompletedTask;
        }

        protected override void TriggerLevelUpNotification(CareerLevelChange levelChangedInfo) { }

        protected override void TriggerAchievementCompletedNotification(CareerAchievementData achievement) { }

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
