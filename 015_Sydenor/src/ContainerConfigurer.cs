#if !USE_NLOG_STUB
using System;
using System.Text.Json;
using Sydenor.Backend;
using Sydenor.Backend.AR;
using Sydenor.Backend.Jwt;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Logging.Startup;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.Retry.Basic;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Network.SignalR.SignalRProvider;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User.Basic;
using Sydenor.Backend.Sys.Url;
using Sydenor.UI.Sys.Url;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.Backend.ContentProvider.Api;
using Sydenor.Backend.Event.Api;
using Sydenor.Backend.Notification.Api;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.UI;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Event.ServerTimeSynchronization;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.Backend.AnalyticsNew;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Analytics;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.DeepLink.Receiver;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.NetworkChecking.Services;
using Sydenor.Backend.Training;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Health;
using Sydenor.Backend.Health.Adapter;
using Sydenor.Http;
using Sydenor.Http.Auth;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using Caliburn.Micro;
using MPCommon.Loggers;
using MPCommon.TimeSync;
using NLog;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Snowplow;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.Utils.Clocks;
using SoldeTia.Bff.Client;
using Sydenor.UI.Sys.UserDeepLink;
using UnityEngine;
using LogManager = NLog.LogManager;
using Platform = PeldaRia.Common.Platform;
using BestHTTP.SignalRCore;
using Sydenor.Backend.Common;
using Sydenor.Backend.User;
using PeldaRia.Analytics.Common.Event;
using PeldaRia.Analytics.Common.EventSink;
using DownloaderFactory = Sydenor.Http.Downloader.DownloaderFactory;

namespace Sydenor
{
    class ContainerConfigurer : ContainerConfigurerBase
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger(typeof(ContainerConfigurer));

        private readonly IBuildConfig buildConfig;

        public ContainerConfigurer(IBuildConfig config)
        {
            buildConfig = config;
        }

        public override void Configure(SimpleContainer container)
        {
            using (StartupTelemetry.Span("container_configure"))
            {
                //config
                container.Instance(buildConfig);

                ConfigurePlatform(container);

                container.Instance(Clock.ClockInstance);

                Log.Info("Configuring app backend - version: {Version}.{BuildNumber}",
                    AppConfig.Version,
                    buildConfig.BuildNumber);

                var eventAggregator = container.GetInstance<IEventAggregator>();

                var metricManager = new MetricManager(
                    container.GetInstance<ILoggingMetadataManager>(),
                    container.GetInstance<ILoggingManager>(),
                    new StorageManager(new DummyMetricManager()),
                    IoC.Get<IClock>(),
                    null
                );

                container.Singleton<MPCommon.Loggers.IMpLogger, MpCommonLogger>();
                container.Singleton<IMultiplayerDataManager, MultiplayerDataManager>();

                var userContainer = new UserContainer(eventAggregator, buildConfig, metricManager);
                container.Instance(userContainer);
                container.Handler<IUserContainer>(x => x.GetInstance<UserContainer>());

                container.Handler<IDeviceEnvironment>(x => DeviceEnvironment.GetInstance());

                container.Instance<IMetricManager>(metricManager);

                container.Singleton<IStorageManager, StorageManager>();
                container.Singleton<IFeatureFlagManager, FeatureFlagManager>();
                container.Singleton<LargeFilesStorageManager>();

                container.Singleton<AppSettingsManager>();

                container.Singleton<ARManager>();
                container.Singleton<IRouteVideoManager, RouteVideoManager>();
                container.Handler<RouteVideoManager>(c => c.GetInstance<IRouteVideoManager>());
                container.Singleton<IRouteVideoSelector, RouteVideoSelector>();
                container.Singleton<TrainerManager>();
                container.Singleton<Sydenor.Backend.Refreshing.RefreshManager>();

                container.Instance(DeepLinkReceiverFactory.CreateReceiver());
                container.Singleton<DeepLinkProcessor>();

                container.Instance<ITimeSynchronizer>(TimeSynchronizerFactory.CreateDefault());

                if (AppConfig.Development.OverrideTimeProviderOffsetSeconds == null)
                {
                    container.Singleton<IServerDateTimeProvider, NtpServerDateTimeProvider>();
                }
                else
                {
                    container.Instance<IServerDateTimeProvider>(
                        new NtpServerDateTimeProviderWithOffset(
                            AppConfig.Development.OverrideTimeProviderOffsetSeconds.Value,
                            IoC.Get<IEventAggregator>(),
                            IoC.Get<ITimeSynchronizer>()
                        )
                    );
                }
                
                container.Singleton<IAppStateMachine, AppStateMachine>();
                container.Singleton<ISydenorCacheBuilderFactory, BasicSydenorCacheBuilderFactory>();
                container.Singleton<IViewAnalyticDataFactory, ViewAnalyticDataFactory>();

                container.PerRequest<ITrainingFrameRateMonitoring, TrainingFrameRateMonitoring>();
                
                container.Singleton<IPerformanceAnalyticsManager, PerformanceAnalyticsManager>();

                container.Singleton<ICancellationSourceProvider, CancellationSourceProvider>();
                var cancellationManager = new CancellationManager(container.GetInstance<ICancellationSourceProvider>());
                container.Instance<ICancellationManager>(cancellationManager);
                container.Instance<ICancellationTokenProvider>(cancellationManager);
                container.Instance<IHttpConfig>(new SydenorHttpConfig());
                container.Singleton<IUserAgentProvider, UserAgentProvider>();
                container.Singleton<IHttpClientFactory, HttpClientFactory>();
                container.Instance<IHttpCancellationTokenProvider>(cancellationManager);
                container.Singleton<IHttpRequestManager, HttpRequestManager>();
                container.Singleton<IBffOperationExecutor, Backend.Http.Bff.BffHttpExecutor>();
                container.Singleton<IDownloaderFactory, DownloaderFactory>();

                container.Singleton<IRetryPolicyFactory, BasicRetryPolicyFactory>();

                container.Singleton<IRemoteControlBindingsResetter, UnityInputDeviceProvider>();

                var bffOptions = CreateBffOptions();

                container.Handler<IBffChallengeClient>(simpleContainer =>
                    BffClientFactory.CreateChallengeClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffClubChallengeClient>(simpleContainer => 
                    BffClientFactory.CreateClubChallengeClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffFriendsClient>(simpleContainer => 
                    BffClientFactory.CreateFriendsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffEventsClient>(simpleContainer =>
                    BffClientFactory.CreateEventsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffNotificationsClient>(simpleContainer =>
                    BffClientFactory.CreateNotificationsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffGlobalChallengeClient>(simpleContainer => 
                    BffClientFactory.CreateGlobalChallengeClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffLongTermChallengeClient>(simpleContainer => 
                    BffClientFactory.CreateLongTermChallengeClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffWorkoutsClient>(simpleContainer => 
                    BffClientFactory.CreateWorkoutsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffTrainingPlansClient>(simpleContainer => 
                    BffClientFactory.CreateTrainingPlansClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffUserClient>(simpleContainer => 
                    BffClientFactory.CreateUserClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffMultiplayerDataClient>(simpleContainer => 
                    BffClientFactory.CreateMultiplayerDataClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffActivityClient>(simpleContainer => 
                    BffClientFactory.CreateActivityClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffRoutesClient>(simpleContainer => 
                    BffClientFactory.CreateRoutesClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffMiscClient>(simpleContainer => 
                    BffClientFactory.CreateMiscClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffAchievementClient>(simpleContainer => 
                    BffClientFactory.CreateAchievementClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffContentClient>(simpleContainer => 
                    BffClientFactory.CreateContentClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffRecommendationClient>(simpleContainer => 
                    BffClientFactory.CreateRecommendationClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffLoadingScreensClient>(simpleContainer => 
                    BffClientFactory.CreateLoadingScreensClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffCareerClient>(simpleContainer => 
                    BffClientFactory.CreateCareerClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffWalletClient>(simpleContainer => 
                    BffClientFactory.CreateWalletClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffQuestsClient>(simpleContainer => 
                    BffClientFactory.CreateQuestsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffAvatarClient>(simpleContainer => 
                    BffClientFactory.CreateAvatarClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffPersonalRecordsClient>(simpleContainer => 
                    BffClientFactory.CreatePersonalRecordsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffTermsOfServiceClient>(simpleContainer => 
                    BffClientFactory.CreateTermsOfServiceClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffWeeklyGoalsClient>(simpleContainer => 
                    BffClientFactory.CreateWeeklyGoalsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffRateBoxClient>(simpleContainer => 
                    BffClientFactory.CreateRateBoxClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffTrainingCalendarClient>(simpleContainer => 
                    BffClientFactory.CreateTrainingCalendarClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffSubscriptionClient>(simpleContainer => 
                    BffClientFactory.CreateSubscriptionClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffFeatureFlagClient>(simpleContainer =>
                    BffClientFactory.CreateFeatureFlagsClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffTutorialRideClient>(simpleContainer =>
                    BffClientFactory.CreateTutorialRideClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));
                container.Handler<IBffSocialClient>(simpleContainer =>
                    BffClientFactory.CreateSocialClient(simpleContainer.GetInstance<IBffOperationExecutor>(), bffOptions));

                container.Singleton<ICurrentDateTimeProvider, RealDateTimeProvider>();

                container.Singleton<IJwtTokenProvider, JwtTokenProvider>();
                container.Singleton<IJwtTokenDataProvider, JwtTokenDataProvider>();

                container.Instance(PlatformProvider.Current);

                container.Singleton<IUrlOpener, SydenorUrlOpener>();

                container.Singleton<IClientSecretContainer, ClientSecretContainer>();
                container.Singleton<IOauthTokenOperationDataFactory, OauthTokenOperationDataFactory>();

                var sydenorOAuthTokenService = new SydenorOAuthTokenService(
                    eventAggregator,
                    container.GetInstance<ICurrentDateTimeProvider>(),
                    container.GetInstance<IJwtTokenDataProvider>(),
                    container.GetInstance<IHttpClientFactory>(),
                    container.GetInstance<IOauthTokenOperationDataFactory>());
                
                container.Instance(sydenorOAuthTokenService);
                container.Instance<IOAuthTokenService>(sydenorOAuthTokenService);
                container.Instance<IOAuthTokenProvider>(sydenorOAuthTokenService);
                container.Instance<IRequestOAuthTokenProvider>(sydenorOAuthTokenService);

                var httpRequestManager = container.GetInstance<IHttpRequestManager>();
                container.Instance(new SydenorUrlProvider(
                    new SydenorComUrlComposer(),
                    new RidersPortalUrlComposer(httpRequestManager, sydenorOAuthTokenService),
                    new AccountPortalUrlComposer(httpRequestManager, sydenorOAuthTokenService)
                ));
                
                container.Singleton<IUserProfileManager, BasicUserProfileManager>();
                
                container.Singleton<ILoginManager, LoginManager>();

                container.Singleton<IAuthenticationProvider, SignalRAuthenticationProvider>();
                container.Singleton<GlobalDeviceSetsDao>();

                container.Handler<Backend.Network.Zeroconf.INetServiceBrowserFactory>(c =>
                    new Backend.Network.Zeroconf.NetServiceBrowserFactory(c.GetInstance<IPlatformProvider>()));
                
                container.Singleton<LogOnceManager>();
                
                container.Singleton<VersionUpdateInfoDao>();
                container.Singleton<AppVersionManager>();
                
                container.Singleton<I18nUpdateManager>();
                container.Singleton<IAppCommandDispatcher, AppCommandDispatcher>();
                container.Singleton<Sydenor.Backend.Device.Commands.ICommandTransformerFactory,
                    Sydenor.Backend.Device.Commands.CommandTransformerFactory>();

                container.Singleton<IApiCheckingService, HeadHttpRequestApiCheckingService>();
                container.Singleton<INetworkCheckingManager, NetworkCheckingManager>();
                container.Singleton<IAvatarPartsManager, AvatarPartsManager>();
                container.Singleton<IAnalyticConfig, BasicAnalyticConfig>();
                container.Singleton<IAnalyticEventManager, AnalyticEventManager>();
                container.Singleton<IUiAnalyticsManager, UiAnalyticsManager>();
                container.Singleton<ISnowplowContextFactory, BasicSnowplowContextFactory>();
                container.Singleton<ISnowplowUserSubjectFactory, BasicSnowplowUserSubjectFactory>();
                container.Singleton<IAnalyticDataRegistration, BasicAnalyticDataRegistration>();
                container.Singleton<ISydenorAnalyticDataRegistration, BasicSydenorAnalyticDataRegistration>();
                container.Singleton<ISnowplowEventProcessor, SnowplowEventProcessor>();
                container.Singleton<ISnowplowUserSessionManager, SnowplowUserSessionManager>();
                container.Singleton<ITrainingAnalyticsManager, TrainingAnalyticsManager>();
                container.Singleton<ILoginAnalyticsEventManager, LoginAnalyticsEventManager>();
                container.Singleton<ISensorAnalyticsManager, SensorAnalyticsManager>();
                container.Singleton<IRemoteControlControllerFactory,
                    RemoteControlControllerFactory>();
                container.Instance<Backend.Device.Shifting.VirtualGearing.IGearSetProvider>(Backend.Device.Shifting.VirtualGearing.DefaultGearSetProvider.Default);

                container.Singleton<IAnalyticEventPool, AnalyticEventPool>();
                container.Singleton<IAnalyticContextPool, AnalyticContextPool>();
                container.Singleton<IUnityInputDeviceAnalyticsManager, UnityInputDeviceAnalyticsManager>();
                container.Singleton<IHealthActivityManager, HealthActivityManager>();

                container.Singleton<SydenorDeeplinkResolver>();
                
                if (!string.IsNullOrEmpty(AppConfig.Services.SnowplowEndpoint))
                {
                    try
                    {
                        var snowplowPublisher = new SnowplowAnalyticEventPublisher(
                            container.GetInstance<IAnalyticConfig>(),
                            buildConfig,
                            container.GetInstance<ISnowplowEventProcessor>(),
                            container.GetInstance<ISnowplowUserSubjectFactory>(),
                            container.GetInstance<ISnowplowUserSessionManager>(),
                            container.GetInstance<IAnalyticEventPool>()
                        );
                        
                        container.Instance(snowplowPublisher);
                        container.Handler<IAnalyticEventPublisher>(c => snowplowPublisher);
                        
                        Log.Info("Snowplow is working");
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(ex, "Snowplow init failed, cause: {Message}", ex.Message);
                        
                        var dummyPublisher =
                            new DummyAnalyticEventPublisher(container.GetInstance<IAnalyticEventPool>());
                        
                        container.Instance(dummyPublisher);
                        container.Handler<IAnalyticEventPublisher>(c => dummyPublisher);
                    }
                }
                else
                {
                    Log.Warn("Snowplow endpoint is not defined ");
                }
                
                userContainer.AddHandlers(container);
            }
        }

        internal static BffClientOptions CreateBffOptions()
        {
            return new BffClientOptions
            {
                BffUrlHost = AppConfig.Services.BffApiUrl.ToString(),
                SendFirebaseUidViaHeader = false,
                Logger = new BffClientLogger(),
                DeserializationFunc = (jsonStream, type) =>
                {
                    var jsonOptions = new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true,
                        Converters =
                        {
                            new EventsBffResponseDeserializer(),
                            new NotificationsBffResponseDeserializer(),
                            new ContentProviderBffResponseDeserializer(),
                            new ContentContractDataBffResponseDeserializer()
                        },
                        NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString | System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
                    };
                    
                    return JsonSerializer.Deserialize(jsonStream, type, jsonOptions);
                },
                SerializationFunc = obj => JsonSerializer.Serialize(obj, (JsonSerializerOptions)null)
            };
        }

        public override void Start(SimpleContainer container)
        {
            using (StartupTelemetry.Span("container_start"))
            {
                var settingsManager = container.GetInstance<AppSettingsManager>();
                settingsManager.Init();

                MediaCache.Init();

                UpdateHelper.CheckAppVersionChanged();

                SetInitialLanguage(settingsManager);

                container.GetInstance<Backend.PlatformSpecific.PlatformMethods>()
                    .Init();

                container.GetInstance<ARManager>()
                    .Init();

                container.GetInstance<IRouteVideoManager>()
                    .Init();

                var refreshManager = container.GetInstance<Backend.Refreshing.RefreshManager>();
                
                refreshManager.Register(container.GetInstance<UserContainer>());
                refreshManager.Register(container.GetInstance<I18nUpdateManager>());
                refreshManager.Register(container.GetInstance<INetworkCheckingManager>());
                refreshManager.Register(container.GetInstance<IOAuthTokenService>());
                refreshManager.Register(container.GetInstance<SydenorDeeplinkResolver>());
                refreshManager.Register(container.GetInstance<AppVersionManager>());

                if (container.GetInstance<IServerDateTimeProvider>() is Backend.Refreshing.IRefreshable refreshableTimeProvider)
                {
                    refreshManager.Register(refreshableTimeProvider);
                }
            }
        } 

        public override void Quitting(SimpleContainer container)
        {
            container.GetInstance<Backend.Refreshing.RefreshManager>().Dispose();
            container.GetInstance<IRouteVideoManager>().Dispose();

            var disposableDeepLink = container.GetInstance<IDeepLinkReceiver>() as IDisposable;
            disposableDeepLink?.Dispose();

            var disposableHealthAdapter = container.GetInstance<IHealthAdapter>() as IDisposable;
            disposableHealthAdapter?.Dispose();

            container.GetInstance<UserContainer>().RemoveAll();
        
            container.GetInstance<ICancellationManager>().Dispose();
            container.GetInstance<IHttpClientFactory>().Dispose();
            container.GetInstance<IFeatureFlagManager>().Dispose();
            container.GetInstance<IAnalyticEventPublisher>()?.Dispose();
        }
        
        private static void ConfigurePlatform(SimpleContainer container)
        {
            switch (Platform.RuntimePlatform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    UsePlatform<Backend.PlatformSpecific.MacPlatformMethods>(container);
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    UsePlatform<Backend.PlatformSpecific.WindowsPlatformMethods>(container);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    container.Singleton<Backend.PlatformSpecific.IDeviceIdProvider, Backend.PlatformSpecific.MacAddressDeviceIdProvider>();
                    UsePlatform<Backend.PlatformSpecific.IOSPlatformMethods>(container);
                    break;
                case RuntimePlatform.Android:
                    UsePlatform<Backend.PlatformSpecific.AndroidPlatformMethods>(container);
                    break;
                case RuntimePlatform.tvOS:
                    container.Singleton<Backend.PlatformSpecific.IDeviceIdProvider, Backend.PlatformSpecific.MacAddressDeviceIdProvider>();
                    UsePlatform<Backend.PlatformSpecific.TVOSPlatformMethods>(container, IoC.Get<KeyValueStorageManager>());
                    break;
                default:
                    throw new InvalidOperationException("Unsupported platform: " + Platform.RuntimePlatform);
            }

            container.Singleton<IHealthAdapter, DummyHealthAdapter>();
        }

        private static void UsePlatform<T>(SimpleContainer container, IStorageManager storage = null) where T : Backend.PlatformSpecific.PlatformMethods
        {
            container.Singleton<Backend.PlatformSpecific.PlatformMethods, T>();
            var version = container.GetInstance<Backend.PlatformSpecific.PlatformMethods>().GetApplicationVersionWithBuild();

            container.Handler<UserDao>(x => new UserDao(version, storage));
        }

        private static void SetInitialLanguage(AppSettingsManager settings)
        {
            I18n.Instance.SetLang(settings.Load().LocalFallbackLanguage);
            settings.Save(data => data.LocalFallbackLanguage = I18n.Instance.Lang);
        }
    }
}
#endif
