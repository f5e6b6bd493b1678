/*
 * Runs the one-time sequence of startup screens, dialogs and toasts for the signed-in user.
 * StartAsync gathers user, device, settings and feature-flag data, decides which steps apply and
 * queues them in a fixed order. Update receives the current AppState and runs one queued step per
 * call, and only while the app is Idle. Each step pushes a screen or dialog, or forces the state
 * machine busy, so the next step waits until the app is back on an idle dashboard. When the queue
 * is empty the coordinator marks itself finished and enables user deeplink resolving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Ratebox;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Tos;
using Sydenor.Backend.Translation;
using Sydenor.Backend.TrainingCalendar;
using Sydenor.Backend.TrainingCalendar.Model;
using Sydenor.Backend.Tutorial;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using Sydenor.UI.Common.Dialog.Marketing;
using Sydenor.UI.Common.Dialog.Marketing.Command;
using Sydenor.UI.Common.Dialog.TermsOfUse;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Device;
using Sydenor.UI.GlobalChallenge.Dialogs;
using Sydenor.UI.Login.Segmentation;
using Sydenor.UI.Login.SignUp.UnfinishedAccount;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Subscription;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.Training.Command;
using Sydenor.UI.Tutorial;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.TrainingCalendar;
using Sydenor.UI.UIToolkit.Tutorial;
using Sydenor.UI.Update.New;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.User
{
    public class UserUIStartupCoordinator
    {
        private readonly ScreenStack screenStack;
        private readonly IAppCommandDispatcher commandDispatcher;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IUserProfileManager userProfileManager;
        private readonly IAppStateMachine stateMachine;
        private readonly AppVersionManager updater;
        private readonly TutorialManager tutorialManager;
        private readonly DeviceSetManager deviceSetManager;
        private readonly TosManager tosManager;
        private readonly ReverseTrialManager reverseTrialManager;
        private readonly GlobalChallengeController globalChallengeController;
        private readonly TrainingCalendarManager calendarManager;
        private readonly RateboxManager rateboxManager;
        private readonly IRideTutorialManager rideTutorialManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly SydenorDeeplinkResolver deeplinkResolver;
        private readonly IDeviceSubscriptionManager deviceSubscriptionManager;
        private readonly SydenorUrlProvider urlProvider;
        /// <summary>
        /// Steps in display order. The queue is filled only in StartAsync and drained one step per
        /// idle Update.
        /// </summary>
        private readonly Queue<Action> startupUiActions = new();
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Set at the end of StartAsync so Update ignores calls until the whole queue has been
        /// built.
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// Started in StartAsync only when the welcome screen will be shown, so it is null whenever
        /// TryShowWelcomeToSydenorScreen is not queued.
        /// </summary>
        private Task<RideTutorialData> rideTutorialDataTask;

        /// <summary>
        /// True once Update finds the queue empty; after that Update does nothing.
        /// </summary>
        public bool IsFinished { get; private set; }

        public UserUIStartupCoordinator(IAppCommandDispatcher commandDispatcher,
            ScreenStack screenStack,
            IUserSettingsManager userSettingsManager,
            IAppStateMachine stateMachine,
            AppVersionManager updater,
            TutorialManager tutorialManager,
            DeviceSetManager deviceSetManager,
            TosManager tosManager,
            ReverseTrialManager reverseTrialManager,
            IUserProfileManager userProfileManager,
            GlobalChallengeController globalChallengeController,
            TrainingCalendarManager calendarManager,
            RateboxManager rateboxManager,
            IRideTutorialManager rideTutorialManager,
            IFeatureFlagManager featureFlagManager,
            SydenorDeeplinkResolver deeplinkResolver,
            IDeviceSubscriptionManager deviceSubscriptionManager,
            SydenorUrlProvider urlProvider)
        {
            // Every dependency is required, so a null argument throws at construction rather than
            // partway through startup.
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            this.screenStack = screenStack ?? throw new ArgumentNullException(nameof(screenStack));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
            this.stateMachine = stateMachine ?? throw new ArgumentNullException(nameof(stateMachine));
            this.updater = updater ?? throw new ArgumentNullException(nameof(updater));
            this.tutorialManager = tutorialManager ?? throw new ArgumentNullException(nameof(tutorialManager));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.tosManager = tosManager ?? throw new ArgumentNullException(nameof(tosManager));
            this.reverseTrialManager = reverseTrialManager ?? throw new ArgumentNullException(nameof(reverseTrialManager));
            this.globalChallengeController = globalChallengeController ?? throw new ArgumentNullException(nameof(globalChallengeController));
            this.calendarManager = calendarManager ?? throw new ArgumentNullException(nameof(calendarManager));
            this.rateboxManager = rateboxManager ?? throw new ArgumentNullException(nameof(rateboxManager));
            this.rideTutorialManager = rideTutorialManager ?? throw new ArgumentNullException(nameof(rideTutorialManager));
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
            this.deeplinkResolver = deeplinkResolver ?? throw new ArgumentNullException(nameof(deeplinkResolver));
            this.deviceSubscriptionManager = deviceSubscriptionManager ?? throw new ArgumentNullException(nameof(deviceSubscriptionManager));
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
        }

        public async Task StartAsync()
        {
            var userData = await userProfileManager.GetUserAsync();
            var isDeviceAllowed = await deviceSubscriptionManager.GetDeviceAllowedAsync();
            var userLocalSettings = userSettingsManager.GetLocalSettings();
            var remoteSettings = userSettingsManager.GetRemoteSettings();

            // True only when the device set manager reports that no device has ever been
            // connected.
            bool shouldShowTrainerConnection = deviceSetManager?.HadDeviceConnected == false;

            // Either tutorial-completed flag in the remote settings is enough to skip the welcome
            // screen.
            bool shouldSkipWelcomeToSydenorScreen = remoteSettings.IsFlagTrue("ride-tutorial-completed")
                                                  || remoteSettings.IsFlagTrue("new-user-dashboard-tutorial-completed");
            // The feature flag defaults to false, so the welcome screen needs the flag to be on
            // and neither tutorial to be completed.
            bool shouldShowWelcomeToSydenorScreen = featureFlagManager.GetBool(FeatureFlag.RideTutorialTrainingRecommendationScreen, false)
                                                  && !shouldSkipWelcomeToSydenorScreen;

            if (shouldShowWelcomeToSydenorScreen)
            {
                // The fetch starts now without being awaited, so it can load while earlier steps
                // are on screen. TryShowWelcomeToSydenorScreen awaits it later.
                rideTutorialDataTask = rideTutorialManager.GetTutorialDataAsync();
            }

            bool shouldShowTutorial = tutorialManager.HasUnfinishedNewUserTutorial;
            // The reverse trial screen needs the free-meters state and the DisableReverseTrial
            // flag off; that flag also defaults to false.
            var showReverseTrialScreen = reverseTrialManager.IsInFreeMetersState && !featureFlagManager.GetBool(FeatureFlag.DisableReverseTrial, false);
            var showDailyPassToast = reverseTrialManager.IsInDailyPassState;
            // Awaited now; its boolean result only decides whether the stage dialog step is
            // queued.
            bool shouldShowGlobalChallengeAddStage = await globalChallengeController.TryAddNewStagePopupAsync();

            // Queue order is display order. Account completion and terms of use come first, then
            // device setup and tutorials, then offers and info, and the device-not-allowed alert
            // comes last. Each conditional step is queued only when its flag is true.
            TryEnqueue(ShowUnfinishedAccountScreen, !userData.AccountSet);
            TryEnqueue(ShowTosScreen, tosManager.ShouldShowTos());
            TryEnqueue(ShowTrainerConnection, shouldShowTrainerConnection);
            TryEnqueue(TryShowWelcomeToSydenorScreen, shouldShowWelcomeToSydenorScreen);
            TryEnqueue(ShowDashboardTutorial, shouldShowTutorial);
            TryEnqueue(ShowReverseTrialScreen, showReverseTrialScreen);
            TryEnqueue(TryShowWhatsNewScreen, userLocalSettings.ShowAppUpdatedScreen);
            TryEnqueue(ShowDailyPassToast, showDailyPassToast);
            TryEnqueue(ShowGlobalChallengeStageStarted, shouldShowGlobalChallengeAddStage);
            // Queued unconditionally, so the queue always holds at least this step.
            // TryShowPlannedCalendarEntriesScreen decides for itself whether anything is shown.
            TryEnqueue(TryShowPlannedCalendarEntriesScreen);
            TryEnqueue(ShowDeviceNotAllowedAlert, !isDeviceAllowed);

            // Started without awaiting; its result does not affect the queue.
            rateboxManager.CheckForAvailabilityAsync().AsyncCall();

            isStarted = true;
        }

        /// <summary>
        /// Non-Idle states pause the sequence, for example while a queued screen is on top or a
        /// step has forced the state machine busy. Each idle call either finishes or runs exactly
        /// one step, so three queued steps need at least four idle calls to finish.
        /// </summary>
        public void Update(AppState currentState)
        {
            if (!isStarted) return;
            if (IsFinished) return;
            if (currentState != AppState.Idle) return;

            if (TryFinish()) return;

            Action uiAction = startupUiActions.Dequeue();
            uiAction();
        }

        /// <summary>
        /// Finishing takes its own idle call after the last step ran. Deeplink resolving is
        /// therefore enabled only once the last step's screen has been left and the app is idle
        /// again.
        /// </summary>
        private bool TryFinish()
        {
            if (0 < startupUiActions.Count) return false;

            IsFinished = true;
            deeplinkResolver.SetUserDeeplinkResolvingAbility();
            return true;
        }

        /// <summary>
        /// shouldShow defaults to true, which queues the step unconditionally.
        /// </summary>
        private void TryEnqueue(Action uiAction, bool shouldShow = true)
        {
            if (!shouldShow) return;
            startupUiActions.Enqueue(uiAction);
        }

        private void ShowDeviceNotAllowedAlert()
        {
            DeviceNotAllowedAlert.Show(urlProvider);
        }
        
        private void ShowTosScreen()
        {
            var screen = UIScreen.CreateScreen<TermsOfUseScreen, TermsOfUseScreen, TermsOfUseScreen, TermsOfUseScreen>();
            screenStack.Push(screen);
        }

        /// <summary>
        /// Runs only when the current tutorial screen type is Home. Otherwise it logs a warning and
        /// returns; the step has already been dequeued, so it is not retried.
        /// </summary>
        private void ShowDashboardTutorial()
        {
            if (TutorialScreenUtils.GetCurrentScreenType() != TutorialScreenType.Home)
            {
                Log.Warn("Tried to start a tutorial during startup, but not on home screen!");
                return;
            }

            // ForceBusy holds the startup queue for the whole multi-step tutorial until
            // TutorialFinished calls FinishTutorial, which releases it. Each handler is removed
            // before it is added, so repeated calls never attach it twice.
            stateMachine.ForceBusy();
            tutorialManager.TutorialFinished -= FinishTutorial;
            tutorialManager.TutorialFinished += FinishTutorial;
            screenStack.AddressUpdated -= TryShowNextDashboardTutorial;
            // Every change of the screen stack address asks the tutorial manager to try its next
            // step.
            screenStack.AddressUpdated += TryShowNextDashboardTutorial;
            tutorialManager.TryStartNextStepNewUserDashboardTutorial();
        }

        private void TryShowNextDashboardTutorial()
        {
            tutorialManager.TryStartNextStepNewUserDashboardTutorial();
        }

        /// <summary>
        /// Detaches both handlers so later navigation and tutorial events no longer reach this
        /// class, then releases the busy hold.
        /// </summary>
        private void FinishTutorial()
        {
            screenStack.AddressUpdated -= TryShowNextDashboardTutorial;
            tutorialManager.TutorialFinished -= FinishTutorial;
            stateMachine.EaseBusy();
        }

        private void ShowUnfinishedAccountScreen()
        {
            var screen = UIScreen.CreateScreen<UnfinishedAccountScreenBase, UnfinishedAccountScreenBase, UnfinishedAccountScreenBase, UnfinishedAccountScreenBase>();
            screenStack.Push(screen);
        }

        private void ShowTrainerConnection()
        {
            UserSettingsDataRemote remoteSettings = userSettingsManager.GetRemoteSettings();
            // Both tutorial-completed flags must be true to skip mode selection; otherwise the
            // autoscan check screen is shown.
            bool canUseAutoscanInsteadOfModeSelect = remoteSettings.IsFlagTrue("new-user-dashboard-tutorial-completed") &&
                                                     remoteSettings.IsFlagTrue("ride-tutorial-completed");

            BaseScreen screen;
            if (canUseAutoscanInsteadOfModeSelect)
            {
                // With any paired source devices the paired-devices screen is shown; with none the
                // autoscan screen is shown.
                screen = deviceSetManager.DeviceSet.SourceDevices.Any()
                    ? PairedDevicesScreenFactory.CreateScreen()
                    : UIRect.Create<AutoscanScreen>();
            }
            else
            {
                screen = UIScreen.CreateScreen<AutoscanCheckScreenBase, AutoscanCheckScreenDesktop, AutoscanCheckScreenMobile, AutoscanCheckScreenDesktop>();
            }

            screenStack.Push(screen);
        }
        
        /// <summary>
        /// async void so it can run from the Action queue. The state machine is forced busy during
        /// the await, so Update does not start the next step in the meantime.
        /// </summary>
        private async void TryShowWelcomeToSydenorScreen()
        {
            stateMachine.ForceBusy();
            RideTutorialData tutorialData = await rideTutorialDataTask;
            stateMachine.EaseBusy();

            int workoutId = 0;
            // The tutorial workout starts for cyclists, for non-workout entities, or when EntityId
            // is not an integer. Only a non-cyclist with a workout entity whose id parses gets the
            // welcome screen; for example, an id of "42" gives workoutId 42.
            bool shouldStartTutorialWorkout = tutorialData.RiderType == RideTutorialRiderType.Cyclist
                                              || tutorialData.EntityType != RideTutorialEntityType.Workout
                                              || !int.TryParse(tutorialData.EntityId, out workoutId);

            if (shouldStartTutorialWorkout)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTutorialCommand());
            }
            else
            {
                // The NavigateTo result is cast to WelcomeToSydenorScreen so the rider type and
                // workout id can be set on the new screen.
                var screen = (WelcomeToSydenorScreen)Screens.NavigateTo(new WelcomeToSydenorScreenAddress());
                screen.SetTutorialData(tutorialData.RiderType, workoutId);
            }
        }

        private void ShowReverseTrialScreen()
        {
            var reverseTrialScreen = ReverseTrialScreenBase.Create();
            reverseTrialScreen.Controller.SetAsStartUpScreen();
            screenStack.Push(reverseTrialScreen);
        }

        private async void TryShowWhatsNewScreen()
        {
            // Same busy hold as the welcome screen while the feature list loads. A null or empty
            // list shows nothing, and the next step runs on the following idle update.
            stateMachine.ForceBusy();
            List<WhatsNewEntry> newChanges = await updater.GetUpdateFeatureList();
            stateMachine.EaseBusy();

            if (newChanges.IsNullOrEmpty()) return;

            var screen = UIScreen.CreateScreen<AppUpdatedScreenBase, AppUpdatedScreenDesktop, AppUpdatedScreenBase, AppUpdatedScreenDesktop>();
            screen.Controller.Set(newChanges);
            screenStack.Push(screen);
        }

        private void ShowDailyPassToast()
        {
            // Remaining time above 48 hours is shown as three days. For example, 200000 seconds is
            // about 55.6 hours and becomes 3 days, while 100000 seconds, about 27.8 hours, is
            // shown as it is.
            TimeSpan duration = TimeSpan.FromSeconds(reverseTrialManager.DailyPassRemainingSeconds);
            if (48.0 < duration.TotalHours) duration = TimeSpan.FromDays(3);
            string durationText = TimeTextHelper.Abbreviate(duration);

            // The abbreviated duration is passed as the argument of the ReverseTrialDailyPassToast
            // translation.
            var toast = new Toast(I18n.Get("ReverseTrialDailyPassToast", durationText));
            toast.Show();
        }

        private void ShowGlobalChallengeStageStarted()
        {
            var unitSystem = userProfileManager.GetUser().UnitSystem;

            var dialog = UIRect.Create<GlobalChallengeStageEndedDialog>();
            // The dialog gets the previous stage's index, logo and badge. The view model gets the
            // background image and the qualifying distance formatted in the user's unit system.
            dialog.Set(globalChallengeController.PreviousStageIndex, globalChallengeController.LogoUrl, globalChallengeController.PreviousStageBadge);

            string averageDistance = Units.FormatDistance(globalChallengeController.MetersPerTierToQualify, unitSystem);
            BasicMarketingDialogViewModel viewModel =
                BasicMarketingDialogViewModel.CreateGlobalChallengeStageStartedDialog(globalChallengeController.BackgroundImageUrl, averageDistance);
            // The command's callback ignores its argument and dispatches a hide command for the
            // same dialog.
            var command = new ShowMarketingDialogCommand(dialog, viewModel, _ =>
            {
                commandDispatcher.Dispatch(new HideMarketingDialogCommand(dialog));
            });
            commandDispatcher.Dispatch(command);
        }
        
        /// <summary>
        /// Busy hold while the planned entries load; nothing is shown when the list is null or
        /// empty.
        /// </summary>
        private async void TryShowPlannedCalendarEntriesScreen()
        {
            stateMachine.ForceBusy();
            TrainingCalendarPlannedEntriesViewModel entries = await calendarManager.GetPlannedEntries();
            stateMachine.EaseBusy();

            if (entries.PlannedEntries.IsNullOrEmpty()) return;

            // This screen is created through UitkScreensManager and pushed with Screens rather
            // than screenStack.
            var screen = UitkScreensManager.Instance.InstantiateScreen<PlannedCalendarEntriesScreen>();
            screen.Init(entries);
            Screens.Push(screen);
        }
    }
}
