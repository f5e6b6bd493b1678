/*
 * Holds the per-user services of a signed-in profile in a type-keyed dictionary and exposes them
 * to the app's Caliburn SimpleContainer. Handlers registered there look the dictionary up each
 * time a type is resolved. Configure builds the services in dependency order for one user profile
 * and stores each one with Set, which also enlists any instance that loads user data; if any step
 * throws, the partial state is torn down through LogoutAll and RemoveAll. Init then connects the
 * three SignalR hubs when the network is up and starts data loading, where mandatory and
 * non-mandatory loaders run side by side and only the mandatory outcome decides the boolean
 * result. LogoutAll detaches the user from shared app services and disconnects the hubs, while
 * RemoveAll disposes and forgets every stored service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using BestHTTP.SignalRCore;
using Caliburn.Micro;
using MPCommon.Loggers;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Delayed;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.AnalyticsNew;
using Sydenor.Backend.AR;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Career;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.Coins;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.CompApp;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.DataStore;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.RemoteAuth;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Friend;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.Health;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.LoadingScreens;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Startup;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Network.SignalR.SignalRProvider;
using Sydenor.Backend.Network.Zeroconf;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.NetworkChecking.Model;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Onboarding;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.QuestLog;
using Sydenor.Backend.QuestLog.Actions;
using Sydenor.Backend.Ratebox;
using Sydenor.Backend.Recommendation;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppSession;
using Sydenor.Backend.Tos;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.TrainingCalendar;
using Sydenor.Backend.TrainingPlan;
using Sydenor.Backend.Tutorial;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Statistics;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.UserStatus;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.WorkoutTutorial;
using Sydenor.Http;
using Sydenor.Http.Downloader;
using Sydenor.UI;
using Sydenor.UI.Common.Models;
using Sydenor.UI.GlobalChallenge;
using Sydenor.UI.Notification.PopUp;
using Sydenor.UI.Snapshots;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.Settings;
using Sydenor.UI.UIToolkit.Training.Shifting;
using PeldaRia.Analytics;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor
{
    /// <summary>
    /// Implements IRefreshable explicitly, so refresh requests reach the stored services only once
    /// Configure has finished. It is also a mandatory data loader itself, reporting ready only when
    /// every loader it collected reports ready.
    /// </summary>
    public class UserContainer : IUserContainer, IUserMandatoryDataLoader, IRefreshable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IEventAggregator messenger;
        private Refreshables refreshables;
        /// <summary>
        /// Service instances keyed by the type argument given to Set, not by their runtime type, so
        /// an object stored under an interface is not found under its class. Every read and write
        /// of this dictionary happens inside lock(entries).
        /// </summary>
        private readonly Dictionary<Type, object> entries = new Dictionary<Type, object>();

        /// <summary>
        /// Filled by Set and consumed once by ExecuteNonMandatoryDataInit, which clears it
        /// afterwards; like the mandatory list, it is changed outside the entries lock.
        /// </summary>
        private readonly List<IUserDataLoader> onInitDataLoaders = new List<IUserDataLoader>();

        /// <summary>
        /// Filled by Set; after each mandatory run, the loaders that report ready are removed, so
        /// the list holds only loaders that still have to load.
        /// </summary>
        private readonly List<IUserMandatoryDataLoader> onInitMandatoryDataLoaders =
            new List<IUserMandatoryDataLoader>();

        /// <summary>
        /// Built in the constructor around ExecuteDataInit; MandatoryDataInit goes through this
        /// wrapper instead of calling ExecuteDataInit directly.
        /// </summary>
        private readonly OnlyOneTask<bool> dataInitTask;
        private readonly IBuildConfig buildConfig;

        /// <summary>
        /// Debug-level startup logs are written only when the logger has debug enabled and the app
        /// config turns on start configuration debugging.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugAppStartConfiguration;
        /// <summary>
        /// Set to true only at the end of a successful ConfigureServices, and set to false by
        /// LogoutAll and RemoveAll; RefreshAsync does nothing while it is false.
        /// </summary>
        public bool IsConfigured { get; private set; }

        private IUserSettingsManager userSettingsManager;
        private readonly IMetricManager metricManager;

        /// <summary>
        /// Only stores dependencies; no service is built until Configure runs. A null buildConfig
        /// falls back to the instance registered in IoC.
        /// </summary>
        public UserContainer(IEventAggregator messenger, IBuildConfig buildConfig, IMetricManager metricManager)
        {
            this.messenger = messenger;
            this.buildConfig = buildConfig ?? IoC.Get<IBuildConfig>();
            this.metricManager = metricManager;
            dataInitTask = new OnlyOneTask<bool>(ExecuteDataInit);
        }

        /// <summary>
        /// Runs the Refreshables set built by RegisterRefreshables. Before configuration, or after
        /// RemoveAll has set it to null, it returns a completed task, so refresh requests during
        /// login or logout do nothing.
        /// </summary>
        async Task IRefreshable.RefreshAsync()
        {
            if (!IsConfigured)
                return;
            await (refreshables?.Run() ?? Task.CompletedTask);
        }

        /// <summary>
        /// Starts both the mandatory and the non-mandatory phases, despite its name; the task
        /// result is the mandatory outcome computed in ExecuteDataInit. Init calls it with
        /// CancellationToken.None and does not keep the task.
        /// </summary>
        public Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            return dataInitTask.GetOrInvokeAsync(ct);
        }

        /// <summary>
        /// True when every remaining mandatory loader reports ready. It is also true for an empty
        /// list, as before Configure, after RemoveAll, or once a run has removed all ready loaders.
        /// </summary>
        public bool MandatoryDataReady =>
            onInitMandatoryDataLoaders.All(l => l.MandatoryDataReady);

        /// <summary>
        /// Registers one handler per listed type, so IoC.Get for that type returns whatever entry
        /// is stored at resolve time, or null when none is. Types stored by Set but not listed
        /// here, such as IDeviceSubscriptionManager or TrainingCalendarManager, are reachable only
        /// through Get&lt;T&gt;. ConfigureServices resolves IUserSettingsManager,
        /// IAssetInstanceManager and ISignalRAppStateProvider through IoC. With these handlers in
        /// place, those calls return the instances it stored a few lines earlier.
        /// </summary>
        public void AddHandlers(SimpleContainer container)
        {
            AddHandler<IUserSettingsManager>(container);
            AddHandler<IAppSessionManager>(container);
            AddHandler<CareerManager>(container);
            AddHandler<IRouteManager>(container);
            AddHandler<IWorkoutManager>(container);
            AddHandler<IChallengeManager>(container);
            AddHandler<ClubChallengeManager>(container);
            AddHandler<GlobalChallengeManager>(container);
            AddHandler<IGlobalChallengeRegistrationManager>(container);
            AddHandler<GlobalChallengeController>(container);
            AddHandler<LongTermChallengeManager>(container);
            AddHandler<IEventManager>(container);
            AddHandler<TrainingManager>(container);
            AddHandler<IUserSubscriptionManager>(container);
            AddHandler<DeviceSetManager>(container);
            AddHandler<IDeviceRemoteAuthManager>(container);
            AddHandler<UserDeviceSetsDao>(container);
            AddHandler<IOnboardingManager>(container);
            AddHandler<ITrainingPlanManager>(container);
            AddHandler<IActivityManager>(container);
            AddHandler<DelayedActivityManager>(container);
            AddHandler<PerceivedEffortUploadStep>(container);
            AddHandler<ISnapshotManager>(container);
            AddHandler<SnapshotManager>(container);
            AddHandler<ITakeSnapshotsManager>(container);
            AddHandler<ISessionMeasuredDataManager>(container);
            AddHandler<ISignalRAppStateProvider>(container);
            AddHandler<KudosManager>(container);
            AddHandler<CompAppHub>(container);
            AddHandler<ServerEventHub>(container);
            AddHandler<ChatHub>(container);
            AddHandler<CompAppLoginManager>(container);
            AddHandler<IVideoPlayerFactory>(container);
            AddHandler<IAvatarInfoManager>(container);
            AddHandler<IAssetInstanceManager>(container);
            AddHandler<IUserAvatarManager>(container);
            AddHandler<IChallengeDataProvider>(container);
            AddHandler<IPersonalRecordsManager>(container);
            AddHandler<ICoinsManager>(container);
            AddHandler<IAvatarAssetManager>(container);
            AddHandler<IUserAvatarInitializer>(container);
            AddHandler<ITrainingScreenSettingsFactory>(container);
            AddHandler<IVirtualPartnerManager>(container);
            AddHandler<IContentProvider>(container);
            AddHandler<RecommendationManager>(container);
            AddHandler<CompAppActionsManager>(container);
            AddHandler<ICompAppDialogService>(container);
            AddHandler<QuestLogManager>(container);
            AddHandler<IQuestLogActionReporter>(container);
            AddHandler<TosManager>(container);
            AddHandler<WeeklyGoalManager>(container);
            AddHandler<IProgressReportCollector>(container);
            AddHandler<ProgressReportViewModelFactory>(container);
            AddHandler<RateboxManager>(container);
            AddHandler<ReverseTrialManager>(container);
            AddHandler<UserStatisticsManager>(container);
            AddHandler<UserStatusManager>(container);
            AddHandler<INotificationPopUpController>(container);
            AddHandler<IFriendManager>(container);
            AddHandler<INotificationManager>(container);
            AddHandler<IDataStoreManager>(container);
            AddHandler<ITrainingActivityFactory>(container);
            AddHandler<FtpZoneInfo>(container);
            AddHandler<IVirtualGearManager>(container);
            AddHandler<IShiftInputResolver>(container);
            AddHandler<IDisplayGearResolver>(container);
            AddHandler<IRideScreenCustomizationManager>(container);
            AddHandler<IRideTutorialManager>(container);
            AddHandler<IRideWorkoutTutorialManager>(container);
            AddHandler<MainDeviceAdapter>(container);
            AddHandler<PacePartnersDefaultSettingProvider>(container);
            AddHandler<TrainingOrchestratorFactory>(container);
            AddHandler<TrainingOrchestrator>(container);
            AddHandler<SocialManager>(container);
            AddHandler<ClubLeaderboardManager>(container);
        }

        /// <summary>
        /// On any exception the partial state is torn down before the exception is rethrown.
        /// LogoutAll detaches the user from shared services and disconnects whichever hubs were
        /// already stored. RemoveAll then disposes and drops every entry set so far, leaving
        /// IsConfigured false.
        /// </summary>
        public void Configure(IUserProfile user, IFeatureFlagManager featureFlagManager)
        {
            try
            {
                ConfigureServices(user, featureFlagManager);
            }
            catch (Exception e)
            {
                LogoutAll();
                RemoveAll();
                Log.Error(e, "UserContainer failed to configure: {Message}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the services in dependency order: each constructor receives only instances
        /// created earlier in this method or taken from IoC, so moving a block above the services
        /// it uses breaks it.
        /// </summary>
        private void ConfigureServices(IUserProfile user, IFeatureFlagManager featureFlagManager)
        {
            if (Debug) Log.Debug("{Container}.{Method} started", nameof(UserContainer), nameof(ConfigureServices));

            // A null profile fails fast here, before any entry is stored.
            if (user == null)
            {
                Log.Fatal("{ParamName} null, should not happen", nameof(user));
                throw new ArgumentNullException(nameof(user));
            }

            // The user id is passed to several per-user services below (career, routes,
            // activities, device sets, tutorials), so an empty id is rejected; the exception names
            // FirebaseUid as its parameter.
            if (string.IsNullOrEmpty(user.FirebaseUid))
            {
                Log.Error("{ParamName} is null or empty!", nameof(user.FirebaseUid));
                throw new ArgumentNullException(nameof(user.FirebaseUid));
            }

            // Tags one-time logging with this user's id before the services below are created;
            // LogoutAll resets it to an empty string.
            IdentifyUser(user);
            var oauthTokenProvider = IoC.Get<IOAuthTokenProvider>();
            var userClient = IoC.Get<IBffUserClient>();

            // Created and stored first because the settings manager on the next lines receives it.
            var dataStoreManager = new DataStoreManager(userClient);
            Set<IDataStoreManager>(dataStoreManager);

            var userProfileManager = IoC.Get<IUserProfileManager>();
            userSettingsManager = new UserSettingsManager(user, IoC.Get<UserDao>(), dataStoreManager);
            Set<IUserSettingsManager>(userSettingsManager);
            var deviceSubscriptionManager = new DeviceSubscriptionManager(IoC.Get<PlatformMethods>(), userClient,
                IoC.Get<IBffSubscriptionClient>());
            Set<IDeviceSubscriptionManager>(deviceSubscriptionManager);

            var customizationManager = new RideScreenCustomizationManager(userSettingsManager);
            Set<IRideScreenCustomizationManager>(customizationManager);

            var appSessionManager =
                new AppSessionManager(userProfileManager, IoC.Get<ILoggingMetadataManager>(), 14400);
            Set<IAppSessionManager>(appSessionManager);

            var currentDateProvider = IoC.Get<ICurrentDateTimeProvider>();
            // This local comes from IoC and shadows the constructor-injected field; constructors
            // given this.messenger below receive the field instead.
            var messenger = IoC.Get<IEventAggregator>();

            var signalRAppStateProvider = new SignalRAppStateProvider(currentDateProvider);
            Set<ISignalRAppStateProvider>(signalRAppStateProvider);

            // One SignalR connection per hub, each with its own service URL and the shared
            // authentication provider. The hubs wrapping them are stored so that Init can connect
            // them and LogoutAll can disconnect them.
            var signalRProviderCompApp = new SignalRBestHttp(AppConfig.Services.AppControlCompAppHubUrl,
                IoC.Get<IAuthenticationProvider>());
            var signalRProviderServerEvent = new SignalRBestHttp(AppConfig.Services.NrtcMainHubUrl,
                IoC.Get<IAuthenticationProvider>());
            var signalRProviderChat = new SignalRBestHttp(AppConfig.Services.NrtcChatHubUrl,
                IoC.Get<IAuthenticationProvider>());

            var compAppHub = new CompAppHub(signalRProviderCompApp, signalRAppStateProvider, messenger,
                AppConfig.Version);
            Set<CompAppHub>(compAppHub);

            var compAppDialogService = new CompAppDialogService(messenger, signalRAppStateProvider, compAppHub);
            Set<ICompAppDialogService>(compAppDialogService);

            var serverEventHub = new ServerEventHub(signalRProviderServerEvent, messenger);
            Set<ServerEventHub>(serverEventHub);

            var chatHub = new ChatHub(signalRProviderChat, messenger);
            Set<ChatHub>(chatHub);

            var compAppLoginManager = new CompAppLoginManager(userSettingsManager);
            Set<CompAppLoginManager>(compAppLoginManager);

            var careerManager =
                new CareerManager(user.FirebaseUid, IoC.Get<IBffAchievementClient>(), IoC.Get<IBffCareerClient>(),
                    tokenProvider: oauthTokenProvider);
            Set<CareerManager>(careerManager);

            var analyticsManager = IoC.Get<IAnalyticEventManager>();
            var httpRequestManager = IoC.Get<IHttpRequestManager>();
            var broadcastClient = IoC.Get<IBffRoutesClient>();
            var routeVideoManager = IoC.Get<IRouteVideoManager>();

            var cacheBuilderFactory = IoC.Get<ISydenorCacheBuilderFactory>();

            var trainingPlanManager = new TrainingPlanManager(IoC.Get<IBffTrainingPlansClient>(), currentDateProvider,
                cacheBuilderFactory, featureFlagManager);
            Set<ITrainingPlanManager>(trainingPlanManager);

            var personalRecordsManager =
                new PersonalRecordsManager(IoC.Get<IBffPersonalRecordsClient>(), oauthTokenProvider,
                    currentDateProvider, messenger, cacheBuilderFactory);
            Set<IPersonalRecordsManager>(personalRecordsManager);
            var clock = IoC.Get<IClock>();
            var serverDateTimeProvider = IoC.Get<IServerDateTimeProvider>();
            var subscriptionClient = IoC.Get<IBffSubscriptionClient>();
            var userSubscriptionManager = new UserSubscriptionManager(subscriptionClient, oauthTokenProvider,
                deviceSubscriptionManager, currentDateProvider, clock, cacheBuilderFactory);
            Set<IUserSubscriptionManager>(userSubscriptionManager);

            // Set without a type argument stores the entry under its concrete type, here
            // TosManager.
            Set(new TosManager(IoC.Get<IBffTermsOfServiceClient>()));

            var challangeBffDataProvider = new ChallengeBffDataProvider(IoC.Get<IBffChallengeClient>(),
                IoC.Get<ICancellationSourceProvider>());
            Set<IChallengeDataProvider>(challangeBffDataProvider);

            var challangeManager = new ChallengeManager(challangeBffDataProvider, messenger);
            Set<IChallengeManager>(challangeManager);

            var clubChallengeManager = new ClubChallengeManager(IoC.Get<IBffClubChallengeClient>(), messenger,
                userProfileManager);
            Set<ClubChallengeManager>(clubChallengeManager);

            var globalChallengeManager = new GlobalChallengeManager(IoC.Get<IBffGlobalChallengeClient>(), messenger,
                featureFlagManager);
            Set<GlobalChallengeManager>(globalChallengeManager);

            var globalChallengeRegistrationManager = new GlobalChallengeRegistrationManager(globalChallengeManager);
            Set<IGlobalChallengeRegistrationManager>(globalChallengeRegistrationManager);

            var longTermChallengeManager = new LongTermChallengeManager(IoC.Get<IBffLongTermChallengeClient>(),
                messenger,
                currentDateProvider, cacheBuilderFactory, featureFlagManager);

            Set<LongTermChallengeManager>(longTermChallengeManager);

            var routeManager = new RouteManager(user.FirebaseUid, broadcastClient, routeVideoManager, httpRequestManager,
                currentDateProvider, cacheBuilderFactory);
            Set<IRouteManager>(routeManager);
            var eventManager = new EventManager(userProfileManager, IoC.Get<IBffEventsClient>(), httpRequestManager,
                currentDateProvider, cacheBuilderFactory);
            Set<IEventManager>(eventManager);
            var workoutManager = new WorkoutManager(IoC.Get<IBffWorkoutsClient>(), userProfileManager, routeManager);
            Set<IWorkoutManager>(workoutManager);

            Set<FtpZoneInfo>(new FtpZoneInfo(userProfileManager));

            var activityClient = IoC.Get<IBffActivityClient>();
            var virtualPartnerManager =
                new VirtualPartnerManager(userProfileManager, broadcastClient, activityClient);
            Set<IVirtualPartnerManager>(virtualPartnerManager);

            // Resolved through IoC instead of reusing signalRAppStateProvider; with the
            // AddHandlers handler in place, this returns the instance stored above.
            var appStateProvider = IoC.Get<ISignalRAppStateProvider>();
            // The same registry instance is passed to the remote media storage manager and to
            // ActivityManager, and it is stored under IActivityServerIdRegistry.
            var serverIdRegistry = new ActivityServerIdRegistry();
            Set<IActivityServerIdRegistry>(serverIdRegistry);

            var snapshotManager = new SnapshotManager(
                new ActivityMediaRemoteStorageManager(httpRequestManager, activityClient, serverIdRegistry),
                appStateProvider);
            Set<ISnapshotManager>(snapshotManager);
            var takeSnapshotsManager = new TakeSnapshotsManager(snapshotManager, userSettingsManager);
            Set<ITakeSnapshotsManager>(takeSnapshotsManager);
            Set<KudosManager>(new KudosManager(appStateProvider, userSettingsManager));
            var activityManager = new ActivityManager(new ActivityDao(user.FirebaseUid), httpRequestManager,
                activityClient, IoC.Get<IHealthActivityManager>(), snapshotManager, serverIdRegistry);

            var perceivedEffortUploadStep = new PerceivedEffortUploadStep(userSettingsManager);
            var trainingLoadUploadStep = new TrainingLoadUploadStep(userClient, this.messenger);
            // DelayedActivityManager receives the activity manager plus the perceived effort and
            // training load steps; only the perceived effort step is stored as an entry of its
            // own.
            var delayedActivityManager =
                new DelayedActivityManager(activityManager, perceivedEffortUploadStep, trainingLoadUploadStep);

            Set<IActivityManager>(activityManager);
            Set<DelayedActivityManager>(delayedActivityManager);
            Set<PerceivedEffortUploadStep>(perceivedEffortUploadStep);

            var recommendationManager = new RecommendationManager(IoC.Get<IBffRecommendationClient>());
            Set<RecommendationManager>(recommendationManager);

            Set<IOnboardingManager>(new OnboardingManger(userSettingsManager));

            var avatarInfoManager = new AvatarInfoManager(IoC.Get<IBffAvatarClient>(), currentDateProvider,
                user.FirebaseUid, cacheBuilderFactory);
            Set<IAvatarInfoManager>(avatarInfoManager);
            var avatarAssetManager =
                new AvatarAssetManager(currentDateProvider, cacheBuilderFactory, IoC.Get<IDownloaderFactory>());
            Set<IAvatarAssetManager>(avatarAssetManager);
            var assetInstanceManager =
                new AssetInstanceManager(avatarAssetManager, featureFlagManager, httpRequestManager, IoC.Get<IMetricManager>());
            var avatarPartsManager = IoC.Get<IAvatarPartsManager>();
            var appSettingsManager = IoC.Get<AppSettingsManager>();
            var avatarInitializer = new BasicUserAvatarInitializer(avatarPartsManager,
                assetInstanceManager,
                avatarInfoManager,
                avatarAssetManager,
                appSettingsManager,
                IoC.Get<IMetricManager>(),
                IoC.Get<ICancellationTokenProvider>());
            Set<IUserAvatarInitializer>(avatarInitializer);
            Set<IAssetInstanceManager>(assetInstanceManager);
            // Resolves IAssetInstanceManager and IUserSettingsManager through IoC, so both must
            // already be stored at this point; Set<IAssetInstanceManager> on the line above is
            // what makes the first one resolvable.
            var userAvatarManager = new UserAvatarManager(avatarInfoManager, avatarPartsManager, messenger,
                IoC.Get<IAssetInstanceManager>(), IoC.Get<IUserSettingsManager>());
            Set<IUserAvatarManager>(userAvatarManager);

            var contentClient = IoC.Get<IBffContentClient>();
            var videoPlayerFactory = new VideoPlayerFactory(featureFlagManager);
            Set<IVideoPlayerFactory>(videoPlayerFactory);

            var walletClient = IoC.Get<IBffWalletClient>();
            var coinsManager = new CoinsManager(walletClient);
            Set<ICoinsManager>(coinsManager);

            // Stored under UserDeviceSetsDao, the key the AddHandlers handler reads.
            var userDeviceSetsDao = new UserDeviceSetsDao(user.FirebaseUid);
            Set(userDeviceSetsDao);
            if (Debug)
                Log.Debug("Using {DeviceSetsDaoName}", nameof(UserDeviceSetsDao));

            var commandProcessorFactory = IoC.Get<ICommandTransformerFactory>();
            var telemetryReporter = new DeviceInfoTelemetryReporter();
            var deviceAdapter = new MainDeviceAdapter(IoC.Get<IDeviceEnvironment>(),
                IoC.Get<IPlatformProvider>(), IoC.Get<INetServiceBrowserFactory>(), IoC.Get<IRetryPolicyFactory>(),
                userSettingsManager, IoC.Get<INetworkCheckingManager>(), commandProcessorFactory, buildConfig,
                IoC.Get<IFeatureFlagManager>(), telemetryReporter);
            // Stored under MainDeviceAdapter; RemoveAll looks it up by that key to dispose it.
            Set(deviceAdapter);

            // The gear range preset is read from local settings once, when the services are
            // configured.
            var virtualGearManager = new VirtualGearManager(
                gearSetProvider: IoC.Get<IGearSetProvider>(),
                preset: userSettingsManager.GetLocalSettings().GearRangePreset);
            Set<IVirtualGearManager>(virtualGearManager);

            var sampleSourceFactory = new SampleSourceFactory(
                virtualGearManager: virtualGearManager,
                controllerFactory: IoC.Get<IRemoteControlControllerFactory>(),
                messenger: this.messenger);
            Set<ISampleSourceFactory>(sampleSourceFactory);

            var deviceSetManager = new DeviceSetManager(userDeviceSetsDao, DeviceEnvironment.GetInstance(),
                deviceAdapter, userProfileManager, sampleSourceFactory);

            // UseSimulators is assigned only when the config flag is set, so the value assigned is
            // always true; otherwise the manager keeps its own default.
            if (AppConfig.Devices.ForceSimulatorEnabledOnStartUp)
                deviceSetManager.UseSimulators = AppConfig.Devices.ForceSimulatorEnabledOnStartUp;

            // When this development override has a value, it is written into the user's local
            // settings on every configuration.
            var lastFtpTestDate = AppConfig.Development.OverrideLastFtpTestDate;
            if (lastFtpTestDate.HasValue)
            {
                userSettingsManager.SaveLocalSettings(d => { d.LastFtpTestDate = lastFtpTestDate.Value; });
            }

            Set(deviceSetManager);

            var shiftInputResolver = new ShiftInputResolver(
                target: new BikeDeviceSetShiftTarget(deviceSetManager, userSettingsManager));
            Set<IShiftInputResolver>(shiftInputResolver);
            Set<IDisplayGearResolver>(new DisplayGearResolver(virtualGearManager, shiftInputResolver));

            var deviceRemoteAuthManager =
                new DeviceRemoteAuthManager(deviceAdapter, httpRequestManager, this.messenger);
            Set<IDeviceRemoteAuthManager>(deviceRemoteAuthManager);

            var reverseTrialManager = new ReverseTrialManager(userSubscriptionManager, subscriptionClient);
            Set(reverseTrialManager);

            var friendManager = new BffFriendManager(IoC.Get<IBffFriendsClient>(),
                IoC.Get<ICancellationSourceProvider>(), this.messenger);
            Set<IFriendManager>(friendManager);

            // The unit system falls back to the enum default when the profile manager or its user
            // is null; the same fallback is used for the workout tutorial manager below.
            var rideTutorialManager = new RideTutorialManager(user.FirebaseUid, featureFlagManager,
                IoC.Get<IBffTutorialRideClient>(), (userProfileManager?.GetUser()?.UnitSystem).GetValueOrDefault());
            Set<IRideTutorialManager>(rideTutorialManager);

            var rideWorkoutTutorialManager = new RideWorkoutTutorialManager(user.FirebaseUid, featureFlagManager,
                IoC.Get<IBffTutorialRideClient>(), (userProfileManager?.GetUser()?.UnitSystem).GetValueOrDefault());
            Set<IRideWorkoutTutorialManager>(rideWorkoutTutorialManager);
            
            Set(new LoadingScreenManager(IoC.Get<IBffLoadingScreensClient>()));

            var trainingScreenSettingsFactory = new TrainingScreenSettingsFactory(
                userSettingsManager, userSubscriptionManager, routeManager, eventManager, workoutManager,
                IoC.Get<ARManager>(), avatarInfoManager, assetInstanceManager, virtualPartnerManager,
                serverDateTimeProvider, deviceSetManager, reverseTrialManager,
                IoC.Get<IMultiplayerDataManager>(), userProfileManager, friendManager,
                rideTutorialManager, featureFlagManager, userAvatarManager);
            Set<ITrainingScreenSettingsFactory>(trainingScreenSettingsFactory);

            var questLogManager = new QuestLogManager(IoC.Get<IBffQuestsClient>(), userAvatarManager);
            Set<QuestLogManager>(questLogManager);
            var bffMiscClient = IoC.Get<IBffMiscClient>();
            Set<IQuestLogActionReporter>(new QuestLogActionReporter(bffMiscClient, userSettingsManager,
                IoC.Get<ICancellationTokenProvider>(), deviceAdapter));

            var weeklyGoalManager = new WeeklyGoalManager(user.FirebaseUid, IoC.Get<IBffWeeklyGoalsClient>(),
                cacheBuilderFactory,
                currentDateProvider);
            Set<WeeklyGoalManager>(weeklyGoalManager);

            var progressReportManager = new ProgressReportCollector(userClient, messenger);
            Set<IProgressReportCollector>(progressReportManager);
            // The connection check is passed as a lambda, so it is evaluated whenever the factory
            // calls it rather than now.
            Set(new ProgressReportViewModelFactory(careerManager,
                () => compAppLoginManager.IsCompAppConnected(),
                featureFlagManager));

            Set(new UserStatisticsManager(userClient, cacheBuilderFactory, currentDateProvider, user.FirebaseUid));
            Set<UserStatusManager>(new UserStatusManager(userClient));
            Set<GlobalChallengeController>(new GlobalChallengeController(globalChallengeManager, avatarPartsManager,
                userSettingsManager));
            Set<RateboxManager>(new RateboxManager(IoC.Get<IBffRateBoxClient>(), featureFlagManager));
            Set<TrainingCalendarManager>(new TrainingCalendarManager(IoC.Get<IBffTrainingCalendarClient>()));

            var contentProvider = new BffContentProvider(contentClient, currentDateProvider, cacheBuilderFactory,
                workoutManager, routeManager);
            Set<IContentProvider>(contentProvider);

            var trainingManager = new TrainingManager(
                userProfileManager,
                deviceSetManager,
                careerManager,
                userAvatarManager,
                assetInstanceManager,
                userSettingsManager,
                featureFlagManager,
                appSettingsManager
            );
            Set<TrainingManager>(trainingManager);

            // Only the IRefreshable entries stored before this line are registered. Entries set
            // afterwards, such as NotificationManager or SocialManager, are not scanned even if
            // they are refreshable.
            RegisterRefreshables();

            // Registers the user with analytics and logging metadata; LogoutAll unregisters both.
            IoC.Get<ISydenorAnalyticDataRegistration>().RegisterUser(user);
            IoC.Get<ILoggingMetadataManager>().RegisterUser(user);

            var notificationPopUpAppCommandRouter = new CompAppActionsManager(this.messenger, IoC.Get<IAppCommandDispatcher>());
            Set(notificationPopUpAppCommandRouter);

            var urlProvider = IoC.Get<SydenorUrlProvider>();
            var notificationManager = new NotificationManager(IoC.Get<IBffNotificationsClient>(), appSessionManager);
            Set<INotificationManager>(notificationManager);
            var notificationPopUpController = new NotificationPopUpController(
                notificationManager, avatarPartsManager, assetInstanceManager, IoC.Get<DeepLinkProcessor>(), urlProvider);
            Set<INotificationPopUpController>(notificationPopUpController);

            var unityInputDeviceProvider = new UnityInputDeviceProvider();
            Set<IUnityInputDeviceProvider>(unityInputDeviceProvider);
            var trainingActivityFactory = new TrainingActivityFactory(IoC.Get<PlatformMethods>(), buildConfig,
                unityInputDeviceProvider);
            Set<ITrainingActivityFactory>(trainingActivityFactory);

            Set<PacePartnersDefaultSettingProvider>(new PacePartnersDefaultSettingProvider(
                featureFlagManager, userSettingsManager, userSubscriptionManager));

            // Unlike routeVideoManager above, this resolves the concrete RouteVideoManager and
            // sets its download folder from the user's local settings before passing it to the
            // orchestrator factory.
            var routeVideoManager2 = IoC.Get<RouteVideoManager>();
            routeVideoManager2.DownloadFolder = userSettingsManager.GetLocalSettings().DownloadsFolder;

            var socialManager = new SocialManager(IoC.Get<IBffSocialClient>(), userProfileManager, careerManager,
                this.messenger, serverEventHub);
            Set(socialManager);

            // The factory receives the instances built above directly, through a parameter object,
            // instead of resolving them through IoC.
            var trainingOrchestratorFactory =
                new TrainingOrchestratorFactory(new TrainingOrchestratorFactoryParams
                {
                    TrainingManager = trainingManager,
                    UserSettingsManager = userSettingsManager,
                    DeviceSetManager = deviceSetManager,
                    CareerManager = careerManager,
                    TrainingActivityFactory = trainingActivityFactory,
                    ActivityManager = activityManager,
                    DelayedActivityManager = delayedActivityManager,
                    Messenger = this.messenger,
                    SignalRAppStateProvider = appStateProvider,
                    CompAppDialogService = compAppDialogService,
                    ShiftInputResolver = shiftInputResolver,
                    RouteManager = routeManager,
                    FeatureFlagManager = featureFlagManager,
                    MpLogger = IoC.Get<IMpLogger>(),
                    MetricManager = metricManager,
                    AnalyticEventManager = analyticsManager,
                    LoggingManager = IoC.Get<ILoggingManager>(),
                    ServerDateTimeProvider = serverDateTimeProvider,
                    AssetInstanceManager = assetInstanceManager,
                    AvatarInfoManager = avatarInfoManager,
                    RouteVideoManager = routeVideoManager2,
                    RouteVideoSelector = IoC.Get<IRouteVideoSelector>(),
                    AppSettingsManager = appSettingsManager,
                    TrainingFrameRateMonitoring = IoC.Get<ITrainingFrameRateMonitoring>(),
                    ReverseTrialManager = reverseTrialManager,
                    SnapshotManager = snapshotManager,
                    TakeSnapshotsManager = takeSnapshotsManager,
                    BuildConfig = buildConfig,
                    PerformanceAnalyticsManager = IoC.Get<IPerformanceAnalyticsManager>(),
                    TrainingAnalyticsManager = IoC.Get<ITrainingAnalyticsManager>(),
                    CustomizationManager = customizationManager,
                    RideWorkoutTutorialManager = rideWorkoutTutorialManager,
                    UserProfileManager = userProfileManager,
                    FriendManager = friendManager,
                    ChatHub = chatHub,
                    RecommendationManager = recommendationManager,
                    UserAvatarManager = userAvatarManager,
                    ProgressReportCollector = progressReportManager,
                });
            Set(trainingOrchestratorFactory);
            Set(new TrainingOrchestrator());

            var clubLeaderboardManager = new ClubLeaderboardManager(IoC.Get<IBffUserClient>(), userProfileManager,
                friendManager);
            Set(clubLeaderboardManager);

            // Reached only when every step above has succeeded; a throw anywhere leaves this false
            // and goes through the teardown in Configure.
            IsConfigured = true;

            if (Debug)
                Log.Debug("{Container}.{Method} done", nameof(UserContainer), nameof(ConfigureServices));
        }

        /// <summary>
        /// Runs the pre-init version check first, whose errors are only logged. It connects the
        /// hubs only if the network checker reports Connected at this moment, then starts data
        /// loading without awaiting it. Configure must have run, because Get returns null for hubs
        /// that were never stored.
        /// </summary>
        public void Init()
        {
            TryCheckPreInitChanges();

            if (IoC.Get<INetworkCheckingManager>().CurrentStatus.Status ==
                NetworkCheckingStatusType.Connected)
            {
                // Each connection is started through AsyncCall; Init does not wait for any of
                // them.
                Get<CompAppHub>().ConnectAsync().AsyncCall();
                Get<ServerEventHub>().ConnectAsync().AsyncCall();
                Get<ChatHub>().ConnectAsync().AsyncCall();
            }

            // Not awaited; completion is signalled by the UserMandatoryDataLoadedMessage that
            // ExecuteMandatoryDataInit publishes.
            MandatoryDataInit(CancellationToken.None);
        }

        /// <summary>
        /// Resolves everything through IoC, so user services are found only through the AddHandlers
        /// handlers and can be null when nothing is stored, hence the null checks. Stored entries
        /// are kept here; RemoveAll is what drops them.
        /// </summary>
        public void LogoutAll()
        {
            IoC.Get<SocialManager>()?.Dispose();
            RenderedRiderModelView.DestroySharedInstance();
            IoC.Get<IAssetInstanceManager>()?.ForceUnloadAll();
            IoC.Get<LogOnceManager>()?.SetFirebaseUid(string.Empty);
            IoC.Get<ISydenorAnalyticDataRegistration>()?.UnregisterUser();
            IoC.Get<ILoggingMetadataManager>()?.UnregisterUser();
            var compAppHub = IoC.Get<CompAppHub>();
            if (compAppHub != null)
                compAppHub.DisconnectAsync().AsyncCall();

            var serverEventHub = IoC.Get<ServerEventHub>();
            if (serverEventHub != null)
                serverEventHub.DisconnectAsync().AsyncCall();

            var chatHub = IoC.Get<ChatHub>();
            if (chatHub != null)
                chatHub.DisconnectAsync().AsyncCall();

            IoC.Get<IFeatureFlagManager>()?.OnUserLogout();

            IsConfigured = false;
        }

        /// <summary>
        /// The device set manager is disposed before the main device adapter, and then every
        /// IDisposable entry is disposed in dictionary order. Clearing the loader lists makes
        /// MandatoryDataReady true, and dropping the refreshables makes RefreshAsync do nothing.
        /// </summary>
        public void RemoveAll()
        {
            Get<DeviceSetManager>()?.Dispose();
            Get<MainDeviceAdapter>()?.Dispose();
            onInitMandatoryDataLoaders.Clear();
            onInitDataLoaders.Clear();
            lock (entries)
            {
                foreach (var e in entries.Values.OfType<IDisposable>()) e.Dispose();
                entries.Clear();
                refreshables = null;
            }

            IsConfigured = false;
        }

        private static void IdentifyUser(IUserProfile userProfile)
        {
            var logOnceManager = IoC.Get<LogOnceManager>();
            logOnceManager.SetFirebaseUid(userProfile.FirebaseUid);
        }

        /// <summary>
        /// The handler ignores its container argument and reads the dictionary at each resolve, so
        /// the same registration returns whatever instance is stored when it is called.
        /// </summary>
        private void AddHandler<TService>(SimpleContainer container)
        {
            container.Handler<TService>(_ => Get<TService>());
        }

        /// <summary>
        /// Looks up the exact type T. A missing entry gives null for reference types, so callers
        /// outside this class see null rather than an exception.
        /// </summary>
        public T Get<T>()
        {
            return (T) Get(typeof(T));
        }

        private object Get(Type type)
        {
            lock (entries)
            {
                return entries.GetValueOrDefault(type);
            }
        }

        /// <summary>
        /// Stores the instance under TService, replacing any earlier entry with that key. It then
        /// adds the instance to each loader list whose interface it implements, so one object can
        /// be in both lists. Storing the same key twice replaces the entry but adds the loader to
        /// the lists again.
        /// </summary>
        private void Set<TService>(TService impl)
        {
            lock (entries) entries[typeof(TService)] = impl;

            if (impl is IUserMandatoryDataLoader mandatoryLoader)
                onInitMandatoryDataLoaders.Add(mandatoryLoader);

            if (impl is IUserDataLoader loader)
                onInitDataLoaders.Add(loader);
        }

        /// <summary>
        /// Replaces any previous set with a new one built from the entries stored so far, under the
        /// same lock as Set and Get.
        /// </summary>
        private void RegisterRefreshables()
        {
            lock (entries)
            {
                refreshables = new Refreshables();

                foreach (var entry in entries.Values)
                    if (entry is IRefreshable refreshable)
                        refreshables.Register(refreshable);
            }
        }

        /// <summary>
        /// Errors from the version-change check are logged and swallowed, so they cannot stop Init.
        /// </summary>
        private void TryCheckPreInitChanges()
        {
            try
            {
                UpdateHelper.CheckAppVersionChangedForUser();
            }
            catch (Exception e)
            {
                Log.Error(e, "Error updating version for user: {Message}", e.Message);
            }
        }

        /// <summary>
        /// Both phases start before either is awaited, so they run concurrently. Each phase catches
        /// exceptions from its loaders, so WhenAll completes normally, and the result is the
        /// mandatory outcome alone.
        /// </summary>
        private async Task<bool> ExecuteDataInit(CancellationToken ct)
        {
            var mandatoryDataTask = ExecuteMandatoryDataInit(ct);
            var nonMandatoryDataTask = ExecuteNonMandatoryDataInit(ct);

            await Task.WhenAll(mandatoryDataTask, nonMandatoryDataTask);

            return mandatoryDataTask.Result;
        }

        /// <summary>
        /// Loaders flagged WaitForDataInit are timed and awaited together; the others are started
        /// through AsyncCall and not awaited. The list is cleared whether or not loading threw, so
        /// a second run finds no loaders.
        /// </summary>
        private async Task ExecuteNonMandatoryDataInit(CancellationToken ct)
        {
            using var startupSpan = StartupTelemetry.Span("non_mandatory_data");
            try
            {
                var loadTasks = new List<Task>();

                foreach (var loader in onInitDataLoaders)
                {
                    if (loader.WaitForDataInit)
                        loadTasks.Add(DataInitTimed(loader, ct));
                    else
                        loader.DataInit(ct).AsyncCall();
                }

                // If awaited loaders throw, awaiting WhenAll rethrows only the first failure, and
                // the warning below logs that one.
                await Task.WhenAll(loadTasks);

                Log.Info("User non-mandatory data loaded");
            }
            catch (Exception e)
            {
                Log.Warn(e, "Error during init of non-mandatory tasks");
            }

            onInitDataLoaders.Clear();
        }

        // Per-loader wrapper so startup telemetry can attribute wall-clock
        // time to each individual mandatory-data loader.
        private static async Task<bool> MandatoryDataInitTimed(IUserMandatoryDataLoader loader, CancellationToken ct)
        {
            using var _ = StartupTelemetry.Span(StartupPhase.MandatoryLoader(loader));
            return await loader.MandatoryDataInit(ct);
        }

        /// <summary>
        /// Same timing wrapper as MandatoryDataInitTimed, used for the loaders awaited in the
        /// non-mandatory phase.
        /// </summary>
        private static async Task DataInitTimed(IUserDataLoader loader, CancellationToken ct)
        {
            using var _ = StartupTelemetry.Span(StartupPhase.DataLoader(loader));
            await loader.DataInit(ct);
        }

        /// <summary>
        /// Returns true at once when nothing is pending, without publishing a message. Otherwise it
        /// runs every pending loader concurrently, combines their results with AND, and publishes
        /// the outcome unless cancellation was requested. For example, results true, false, true
        /// give success false. If the two successful loaders then report ready, they are removed in
        /// finally, leaving one loader for any later run.
        /// </summary>
        private async Task<bool> ExecuteMandatoryDataInit(CancellationToken ct)
        {
            if (MandatoryDataReady) return true;
            using var startupSpan = StartupTelemetry.Span("mandatory_data");

            // The metric scope records the duration of the run and is disposed when the method
            // exits, including through the early return false.
            using var durationScope = metricManager.CreateDurationMetricScope(Log.ForInfoEvent().Message("UserContainer | Mandatory data init execution"), 
                nameof(ExecuteMandatoryDataInit));

            var success = false;
            try
            {
                var dataInitTasks = await Task.WhenAll(
                    onInitMandatoryDataLoaders
                        .Select(i => MandatoryDataInitTimed(i, ct))
                        .ToArray()
                );

                success = dataInitTasks.All(t => t);

                Log.Info("User mandatory data loaded (all success: {Result})", success);

                // A cancelled run still computes and returns success, but no message is published.
                if (!ct.IsCancellationRequested)
                    messenger.PublishOnCurrentThread(new UserMandatoryDataLoadedMessage(success));
            }
            catch (Exception e)
            {
                // Any loader exception makes the whole run false, even if other loaders succeeded,
                // and no message is published.
                Log.Warn(e, "Error during init of mandatory tasks");

                return false;
            }
            finally
            {
                // Runs on success, failure and exception alike; removing the ready loaders leaves
                // MandatoryDataReady and later runs to consider only the rest.
                onInitMandatoryDataLoaders.RemoveAll(l => l.MandatoryDataReady);
            }

            return success;
        }
    }
}
