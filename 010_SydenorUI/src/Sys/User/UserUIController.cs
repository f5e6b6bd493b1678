/*
 * Runs the UI side of a user session. TrySetUser resolves per-user services, registers user
 * command processors, sets up deep-link resolvers and the ratebox upload observer, and creates the
 * startup coordinator. UnsetUser tears that wiring down. While a user is set, Update advances the
 * training orchestrator, feeds the app state to the startup coordinator until it reports finished,
 * and after that shows pending notification pop-ups, global challenge rewards and the rating
 * dialog, but only on the dashboard. A null userInfo marks "no user", and Update and UnsetUser do
 * nothing in that case. ShowStartupDashboardViews needs TrySetUser to have run first.
 */
namespace Sydenor.UI.Sys.User
{
    public class UserUIController : global::System.IDisposable
    {
        private static readonly global::NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        private readonly global::Sydenor.UI.Common.ScreenSystem.ScreenStack screenStack;
        private readonly global::Sydenor.Backend.Sys.AppCommand.IAppCommandDispatcher commandDispatcher;
        private readonly global::Sydenor.Backend.Updater.AppVersionManager updater;
        private readonly global::Sydenor.Backend.IUserContainer userContainer;
        private readonly UserCommandProcessorRegistrator commandProcessorRegistrator;
        private readonly global::Caliburn.Micro.IEventAggregator messenger;
        private readonly global::Sydenor.UI.Sys.StateMachine.IAppStateMachine stateMachine;
        private readonly global::Sydenor.Backend.FeatureFlags.IFeatureFlagManager featureFlagManager;
        /// <summary>
        /// Doubles as the session flag. When it is null, the per-user fields below are not expected
        /// to be set.
        /// </summary>
        private global::Sydenor.Backend.User.Model.IUserProfile userInfo;
        private global::Sydenor.Backend.User.IUserSettingsManager userSettingsManager;
        private global::Sydenor.Backend.User.IUserProfileManager userProfileManager;
        private global::Sydenor.Backend.Training.OrchestratedTraining.TrainingOrchestrator trainingOrchestrator;
        private Sydenor.Backend.Network.SignalR.Hubs.CompApp.CompAppHub compAppHub;
        private Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.ServerEventHub serverEventHub;
        private Sydenor.Backend.Network.SignalR.Hubs.Chat.ChatHub chatHub;
        private Sydenor.Backend.Ratebox.RateboxManager rateboxManager;
        private global::Sydenor.UI.Sys.User.RateboxActivityUploadObserver rateboxActivityUploadObserver;
        private global::Sydenor.UI.Notification.PopUp.INotificationPopUpController notificationPopUpController;
        private global::Sydenor.Backend.Notification.INotificationManager notificationManager;
        private global::Sydenor.Backend.GlobalChallenge.GlobalChallengeController globalChallengeController;
        private global::Sydenor.UI.Sys.UserDeepLink.SydenorDeeplinkResolver sydenorDeeplinkResolver;
        private global::Sydenor.UI.Sys.User.UserUIStartupCoordinator userUiStartupCoordinator;

        /// <summary>
        /// Dependencies arrive in two ways. Some are constructor parameters, and the rest come from
        /// the global IoC container.
        /// </summary>
        public UserUIController(global::Sydenor.UI.Common.ScreenSystem.ScreenStack screenStack, global::Sydenor.Backend.Sys.AppCommand.IAppCommandDispatcher commandDispatcher, global::Sydenor.Backend.IUserContainer userContainer, global::PeldaRia.Configurations.IBuildConfig buildConfig, global::Sydenor.Backend.Updater.AppVersionManager updater, global::Caliburn.Micro.IEventAggregator messenger)
        {
            this.screenStack = screenStack;
            this.commandDispatcher = commandDispatcher;
            this.userContainer = userContainer;
            this.updater = updater;
            this.messenger = messenger;

            // The three services stored in fields throw ArgumentNullException if IoC returns null.
            // The locals below are not checked here, but the registrator's constructor throws on
            // any null.
            userProfileManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.User.IUserProfileManager>() ?? throw new global::System.ArgumentNullException(nameof(userProfileManager));
            stateMachine = global::Caliburn.Micro.IoC.Get<global::Sydenor.UI.Sys.StateMachine.IAppStateMachine>() ?? throw new global::System.ArgumentNullException(nameof(stateMachine));
            featureFlagManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.FeatureFlags.IFeatureFlagManager>() ?? throw new global::System.ArgumentNullException(nameof(featureFlagManager));

            var trainingAnalyticsManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager>();
            var analyticEventManager = global::Caliburn.Micro.IoC.Get<global::PeldaRia.Analytics.IAnalyticEventManager>();
            var urlProvider = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider>();
            var loggingManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Logging.ILoggingManager>();
            var loggingMetadataManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Logging.ILoggingMetadataManager>();
            var videoManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Route.Video.RouteVideoManager>();
            var serverDateTimeProvider = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>();

            // One registrator is built per controller and reused across every user session.
            commandProcessorRegistrator = new UserCommandProcessorRegistrator(videoManager, commandDispatcher, stateMachine, userContainer, buildConfig, messenger, trainingAnalyticsManager, analyticEventManager, urlProvider, loggingManager, loggingMetadataManager, featureFlagManager, serverDateTimeProvider);
        }

        public void TrySetUser(global::Sydenor.Backend.User.Model.IUserProfile userProfile)
        {
            // When a user is already set, only the profile reference is replaced. Services,
            // processors and the coordinator are not rebuilt, so UnsetUser must run first to wire
            // up a different session.
            if (userInfo != null)
            {
                userInfo = userProfile;
                return;
            }

            userInfo = userProfile;
            userSettingsManager = userContainer.Get<global::Sydenor.Backend.User.IUserSettingsManager>();
            trainingOrchestrator = userContainer.Get<global::Sydenor.Backend.Training.OrchestratedTraining.TrainingOrchestrator>();
            compAppHub = userContainer.Get<global::Sydenor.Backend.Network.SignalR.Hubs.CompApp.CompAppHub>();
            serverEventHub = userContainer.Get<global::Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.ServerEventHub>();
            chatHub = userContainer.Get<global::Sydenor.Backend.Network.SignalR.Hubs.Chat.ChatHub>();
            // The device set manager comes from the global IoC container, not the user container.
            var deviceSetManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.DeviceSet.DeviceSetManager>();
            rateboxManager = userContainer.Get<global::Sydenor.Backend.Ratebox.RateboxManager>();
            // The observer subscribes to the messenger as soon as it is constructed, so ratebox
            // checks can trigger from this point on.
            rateboxActivityUploadObserver = new RateboxActivityUploadObserver(messenger, rateboxManager);
            notificationPopUpController = userContainer.Get<global::Sydenor.UI.Notification.PopUp.INotificationPopUpController>();
            // A missing pop-up controller is only logged here; TryDisplayNotificationPopUp then
            // skips pop-ups once on the dashboard.
            if (notificationPopUpController == null)
            {
                Log.Warn("Falied to get instance of {INotificationPopUpController} from IoC container. Pop ups will not be displayed", typeof(global::Sydenor.UI.Notification.PopUp.INotificationPopUpController));
            }

            notificationManager = userContainer.Get<global::Sydenor.Backend.Notification.INotificationManager>();
            globalChallengeController = userContainer.Get<global::Sydenor.Backend.GlobalChallenge.GlobalChallengeController>();
            // Command processors are registered before the deep-link resolvers are initialized.
            commandProcessorRegistrator.RegisterUserCommandProcessors();

            sydenorDeeplinkResolver = global::Caliburn.Micro.IoC.Get<global::Sydenor.UI.Sys.UserDeepLink.SydenorDeeplinkResolver>();
            sydenorDeeplinkResolver.InitializeUserResolvers(
                userContainer.Get<global::Sydenor.Backend.Event.IEventManager>(),
                userContainer.Get<global::Sydenor.Backend.Challenge.IChallengeManager>(),
                userContainer.Get<global::Sydenor.Backend.Friend.IFriendManager>(),
                userContainer.Get<global::Sydenor.Backend.Workout.IWorkoutManager>(),
                userContainer.Get<global::Sydenor.Backend.Social.SocialManager>());

            var tosManager = userContainer.Get<global::Sydenor.Backend.Tos.TosManager>();
            var reverseTrialManager = userContainer.Get<global::Sydenor.Backend.User.ReverseTrial.ReverseTrialManager>();
            var onboardingManager = userContainer.Get<global::Sydenor.Backend.Onboarding.IOnboardingManager>();
            // A new tutorial manager is created each session from the dispatcher, the user
            // settings and onboarding.
            var tutorialManager = new global::Sydenor.UI.Tutorial.TutorialManager(commandDispatcher, userSettingsManager, onboardingManager);
            var trainingCalendarManager = userContainer.Get<global::Sydenor.Backend.TrainingCalendar.TrainingCalendarManager>();
            var rideTutorialManager = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Tutorial.IRideTutorialManager>();
            var deviceSubscriptionManager = userContainer.Get<global::Sydenor.Backend.User.Subscription.IDeviceSubscriptionManager>();
            var urlProvider = global::Caliburn.Micro.IoC.Get<global::Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider>();

            global::Sydenor.UI.Common.ScreenSystem.Scaler.ReloadScaling();

            // The coordinator is created last because it needs most of the services resolved
            // above. ShowStartupDashboardViews starts it, and Update drives it until IsFinished.
            userUiStartupCoordinator = new UserUIStartupCoordinator(commandDispatcher, screenStack, userSettingsManager, stateMachine, updater, tutorialManager, deviceSetManager, tosManager, reverseTrialManager, userProfileManager, globalChallengeController, trainingCalendarManager, rateboxManager, rideTutorialManager, featureFlagManager, sydenorDeeplinkResolver, deviceSubscriptionManager, urlProvider);
        }

        public void UnsetUser()
        {
            // A second call without a new TrySetUser returns here.
            if (userInfo == null)
            {
                return;
            }

            userInfo = null;
            // User processors are removed before the deep-link resolver is told of the logout.
            commandProcessorRegistrator.UnregisterUserCommandProcessors();
            sydenorDeeplinkResolver.OnLogout();
            sydenorDeeplinkResolver = null;
            compAppHub = null;
            serverEventHub = null;
            chatHub = null;
            userUiStartupCoordinator = null;
            rateboxManager = null;
            // Disposing the observer unsubscribes it from the messenger, so the ended session no
            // longer triggers ratebox checks.
            rateboxActivityUploadObserver.Dispose();
            rateboxActivityUploadObserver = null;
            notificationPopUpController = null;
            globalChallengeController = null;
        }

        public void ShowStartupDashboardViews()
        {
            // The coordinator is started without being awaited. It is null before TrySetUser and
            // after UnsetUser, so calling this method then throws.
            global::PeldaRia.Utils.Threading.SafeAsyncCallExtension.AsyncCall(userUiStartupCoordinator.StartAsync());
        }

        public void Update()
        {
            if (userInfo == null)
            {
                return;
            }

            // The orchestrator is updated on every call while a user is set, including while
            // startup is still running.
            trainingOrchestrator.Update();
            var currentState = stateMachine.GetCurrentState();
            // Until startup finishes, the coordinator receives the current state and the
            // pending-action checks below are skipped.
            if (!userUiStartupCoordinator.IsFinished)
            {
                userUiStartupCoordinator.Update(currentState);
                return;
            }

            PeriodicallyProcessPendingActions(currentState);
        }

        public void Dispose()
        {
            // These null-conditionals are needed because the observer and orchestrator exist only
            // after TrySetUser.
            rateboxActivityUploadObserver?.Dispose();
            messenger.Unsubscribe(this);
            trainingOrchestrator?.Dispose();
        }

        public void OnApplicationPause(bool isPaused)
        {
            // The hubs are null before TrySetUser and after UnsetUser, so pause changes are not
            // forwarded then.
            compAppHub?.OnApplicationPause(isPaused);
            serverEventHub?.OnApplicationPause(isPaused);
            chatHub?.OnApplicationPause(isPaused);
        }

        private void PeriodicallyProcessPendingActions(global::Sydenor.UI.Sys.StateMachine.AppState currentState)
        {
            // Pending actions are handled only on the dashboard. Each Try method also re-reads the
            // state itself, so if showing one item moves the app off the dashboard, the later ones
            // skip during the same pass.
            if (currentState != global::Sydenor.UI.Sys.StateMachine.AppState.Dashboard)
            {
                return;
            }

            // The order is pop-up, reward, then rating. When several are pending, a single pass
            // can show one of each.
            TryDisplayNotificationPopUp();
            TryDisplayGlobalChallengeReward();
            TryDisplayRatebox();
        }

        private void TryDisplayRatebox()
        {
            if (stateMachine.GetCurrentState() != global::Sydenor.UI.Sys.StateMachine.AppState.Dashboard)
            {
                return;
            }

            // The manager decides eligibility. This method only adds the dashboard condition.
            if (!rateboxManager.CanShow())
            {
                return;
            }

            // Showing is disallowed before the dialog opens, so the next Update does not show it a
            // second time.
            rateboxManager.DisallowShow();
            global::Sydenor.UI.Common.Dialog.Rating.RatingDialogFactory.ShowRatingStarsDialog();
        }

        private void TryDisplayNotificationPopUp()
        {
            if (stateMachine.GetCurrentState() != global::Sydenor.UI.Sys.StateMachine.AppState.Dashboard)
            {
                return;
            }

            // If the pop-up controller could not be resolved in TrySetUser, popUp is null and
            // nothing is shown.
            var popUp = notificationPopUpController?.GetNextPopUp();
            if (popUp == null)
            {
                return;
            }

            // A pop-up is shown either as a pushed completion screen or as a marketing dialog
            // dispatched as a command. The remaining null arguments leave the command's other
            // options unset.
            if (popUp.ShouldUseCompletionScreen())
            {
                global::Sydenor.UI.Common.ScreenSystem.Screens.Push(global::Sydenor.UI.CompletionScreen.CompletionScreenFactory.Create(popUp));
            }
            else
            {
                var marketingDialog = global::Sydenor.UI.Common.Dialog.Marketing.MarketingDialogFactory.Create();
                marketingDialog.SetPopUpData(popUp);
                commandDispatcher.Dispatch(new global::Sydenor.UI.Common.Dialog.Marketing.Command.ShowMarketingDialogCommand(marketingDialog, null, null, null, null, null));
            }

            // The notification is marked as seen whichever way it was shown.
            TrySetNotificationAsSeen(popUp.NotificationId);
        }

        private void TryDisplayGlobalChallengeReward()
        {
            if (stateMachine.GetCurrentState() != global::Sydenor.UI.Sys.StateMachine.AppState.Dashboard)
            {
                return;
            }

            // Each call takes at most one reward, and any further rewards are shown on later
            // Updates.
            var rewardData = globalChallengeController.GetNextRewardData();
            if (rewardData == null)
            {
                return;
            }

            global::Sydenor.UI.Common.ScreenSystem.Screens.Push(global::Sydenor.UI.CompletionScreen.CompletionScreenFactory.CreateGlobalChallenge(rewardData));
        }

        private void TrySetNotificationAsSeen(string notificationId)
        {
            // The string is checked through the enumerable extension, so both a null id and an
            // empty id skip marking.
            if (global::PeldaRia.Utils.EnumerableExtension.IsNullOrEmpty(notificationId))
            {
                return;
            }

            try
            {
                // The returned task is not awaited. As a result, the info line records that the
                // request was started, and the catch sees only exceptions thrown synchronously by
                // the call.
                notificationManager.SetNotificationsAsSeenAsync(new[] { notificationId }, default(global::System.Threading.CancellationToken));
                Log.Info("Notification seen state setting after pop-up displayed succeeded [NotificationId: {ID}]", notificationId);
            }
            catch (global::System.Exception exception)
            {
                Log.Warn(exception, "Notification seen state setting after pop-up displayed failed [NotificationId: {ID}]", new object[] { notificationId });
            }
        }
    }
}
