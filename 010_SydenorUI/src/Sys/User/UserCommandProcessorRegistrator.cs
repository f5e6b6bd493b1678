/*
 * Creates the per-user command processors and registers them with the app command dispatcher. Each
 * one is built from a mix of app-wide services passed to the constructor and per-user services
 * resolved from the user container. Those per-user services are looked up only when
 * RegisterUserCommandProcessors runs, so the container must already hold the current user's
 * services at that point. UnregisterUserCommandProcessors removes them through a single dispatcher
 * call. UserUIController calls the two methods when a user session is set and unset.
 */
namespace Sydenor.UI.Sys.User
{
    public class UserCommandProcessorRegistrator
    {
        private readonly global::Sydenor.Backend.Sys.AppCommand.IAppCommandDispatcher commandDispatcher;
        private readonly global::Sydenor.UI.Sys.StateMachine.IAppStateMachine stateMachine;
        private readonly global::Sydenor.Backend.IUserContainer userContainer;
        private readonly global::PeldaRia.Configurations.IBuildConfig buildConfig;
        private readonly global::Caliburn.Micro.IEventAggregator messenger;
        private readonly global::Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager trainingAnalyticsManager;
        private readonly global::PeldaRia.Analytics.IAnalyticEventManager analyticEventManager;
        private readonly global::Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider sydenorUrlProvider;
        private readonly global::Sydenor.Backend.Logging.ILoggingManager loggingManager;
        private readonly global::Sydenor.Backend.Logging.ILoggingMetadataManager loggingMetadataManager;
        private readonly global::Sydenor.Backend.Route.Video.RouteVideoManager videoManager;
        private readonly global::Sydenor.Backend.FeatureFlags.IFeatureFlagManager featureFlagManager;
        private readonly global::Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider serverDateTimeProvider;

        /// <summary>
        /// Every dependency is null-checked, so a missing service throws ArgumentNullException
        /// naming the parameter at construction rather than when a processor first runs. The
        /// parameter order differs from the field order: videoManager comes first.
        /// </summary>
        public UserCommandProcessorRegistrator(Sydenor.Backend.Route.Video.RouteVideoManager videoManager, Sydenor.Backend.Sys.AppCommand.IAppCommandDispatcher commandDispatcher, Sydenor.UI.Sys.StateMachine.IAppStateMachine stateMachine, Sydenor.Backend.IUserContainer userContainer, global::PeldaRia.Configurations.IBuildConfig buildConfig, global::Caliburn.Micro.IEventAggregator messenger, Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager trainingAnalyticsManager, global::PeldaRia.Analytics.IAnalyticEventManager analyticEventManager, Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider sydenorUrlProvider, Sydenor.Backend.Logging.ILoggingManager loggingManager, Sydenor.Backend.Logging.ILoggingMetadataManager loggingMetadataManager, Sydenor.Backend.FeatureFlags.IFeatureFlagManager featureFlagManager, Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider serverDateTimeProvider)
        {
            this.commandDispatcher = commandDispatcher ?? throw new global::System.ArgumentNullException(nameof(commandDispatcher));
            this.stateMachine = stateMachine ?? throw new global::System.ArgumentNullException(nameof(stateMachine));
            this.userContainer = userContainer ?? throw new global::System.ArgumentNullException(nameof(userContainer));
            this.buildConfig = buildConfig ?? throw new global::System.ArgumentNullException(nameof(buildConfig));
            this.messenger = messenger ?? throw new global::System.ArgumentNullException(nameof(messenger));
            this.trainingAnalyticsManager = trainingAnalyticsManager ?? throw new global::System.ArgumentNullException(nameof(trainingAnalyticsManager));
            this.analyticEventManager = analyticEventManager ?? throw new global::System.ArgumentNullException(nameof(analyticEventManager));
            this.sydenorUrlProvider = sydenorUrlProvider ?? throw new global::System.ArgumentNullException(nameof(sydenorUrlProvider));
            this.loggingManager = loggingManager ?? throw new global::System.ArgumentNullException(nameof(loggingManager));
            this.loggingMetadataManager = loggingMetadataManager ?? throw new global::System.ArgumentNullException(nameof(loggingMetadataManager));
            this.videoManager = videoManager ?? throw new global::System.ArgumentNullException(nameof(videoManager));
            this.featureFlagManager = featureFlagManager ?? throw new global::System.ArgumentNullException(nameof(featureFlagManager));
            this.serverDateTimeProvider = serverDateTimeProvider ?? throw new global::System.ArgumentNullException(nameof(serverDateTimeProvider));
        }

        public void RegisterUserCommandProcessors()
        {
            // The workout manager is resolved once and shared by UpdateCollectionProcessor and
            // SelectRouteForWorkoutProcessor. The orchestrator factory and orchestrator are used
            // only by the start-training processor.
            var workoutManager = userContainer.Get<global::Sydenor.Backend.Workout.IWorkoutManager>();
            var orchestratorFactory = userContainer.Get<global::Sydenor.UI.Training.OrchestratedTraining.TrainingOrchestratorFactory>();
            var trainingOrchestrator = userContainer.Get<global::Sydenor.Backend.Training.OrchestratedTraining.TrainingOrchestrator>();

            // The start-training processor receives the dispatcher it is registered with, along
            // with the state machine and a long list of user services. The arguments are
            // positional, so their order must match that processor's constructor.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Training.Command.StartTrainingCommandProcessor(
                commandDispatcher,
                stateMachine,
                userContainer.Get<global::Sydenor.UI.Training.Settings.ITrainingScreenSettingsFactory>(),
                orchestratorFactory,
                trainingOrchestrator,
                trainingAnalyticsManager,
                userContainer.Get<global::Sydenor.Backend.DeviceSet.DeviceSetManager>(),
                userContainer.Get<global::Sydenor.Backend.Network.SignalR.AppState.ISignalRAppStateProvider>(),
                loggingManager,
                loggingMetadataManager,
                userContainer.Get<global::Sydenor.Backend.User.Subscription.IUserSubscriptionManager>(),
                videoManager,
                featureFlagManager,
                userContainer.Get<global::Sydenor.Backend.UserStatus.UserStatusManager>(),
                serverDateTimeProvider,
                sydenorUrlProvider,
                userContainer.Get<global::Sydenor.Backend.Avatar.IUserAvatarManager>(),
                userContainer.Get<global::Sydenor.Backend.LoadingScreens.LoadingScreenManager>()));

            // The subscription manager is looked up again here rather than reused from the call
            // above. Whether both lookups return the same instance depends on the user container.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Subscription.Command.ShowSubscriptionCommandProcessor(
                buildConfig,
                analyticEventManager,
                userContainer.Get<global::Sydenor.Backend.User.Subscription.IUserSubscriptionManager>(),
                sydenorUrlProvider,
                messenger));

            // Only the URL provider is needed for the loyalty programme processor.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Subscription.Command.ShowLoyaltyProgrammeCommandProcessor(sydenorUrlProvider));
            // Register and unregister each resolve the challenge manager separately.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Challenge.Command.RegisterForChallengeCommandProcessor(userContainer.Get<global::Sydenor.Backend.Challenge.IChallengeManager>()));
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Challenge.Command.UnregisterFromChallengeCommandProcessor(userContainer.Get<global::Sydenor.Backend.Challenge.IChallengeManager>()));
            // This processor is created without any dependencies.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Tutorial.NewUserTutorial.Command.ShowNewUserTutorialCommandProcessor());
            // The collection update processor gets the route manager, video manager and the shared
            // workout manager.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Common.Command.UpdateCollectionProcessor(userContainer.Get<global::Sydenor.Backend.Route.IRouteManager>(), videoManager, workoutManager));
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Workout.Command.SelectRouteForWorkoutProcessor(workoutManager));
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Training.Command.FriendCommandProcessor(userContainer.Get<global::Sydenor.Backend.Event.IEventManager>()));
            // Shifting combines the device set manager with the messenger.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Training.Shifting.ShiftingCommandProcessor(userContainer.Get<global::Sydenor.Backend.DeviceSet.DeviceSetManager>(), messenger));
            // Video download works from the video manager and the route manager.
            commandDispatcher.RegisterAsUserProcessor(new global::Sydenor.UI.Sys.Video.Command.VideoDownloadCommandProcessor(videoManager, userContainer.Get<global::Sydenor.Backend.Route.IRouteManager>()));
        }

        /// <summary>
        /// Removal is delegated to the dispatcher in one call. The processor instances created in
        /// RegisterUserCommandProcessors are not kept.
        /// </summary>
        public void UnregisterUserCommandProcessors()
        {
            commandDispatcher.UnregisterUserProcessors();
        }
    }
}
