/*
 * Sets up what a ride start needs for UI tests. It builds real training, subscription, video and
 * settings managers over the rig's devices, career and messenger, and installs them in front of
 * the existing IoC resolver. It registers the start-training and shifting processors on a
 * dispatcher that it puts into the UI controller. Error and exception log messages are collected
 * from construction until Dispose. A RideStart has to be built after its TrainingRig, because the
 * TrainingRig constructor replaces IoC.GetInstance and this constructor wraps whatever resolver is
 * there at that point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AR;
using Sydenor.Backend.Career;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.LoadingScreens;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Tutorial;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.User.Subscription.DataContainer;
using Sydenor.Backend.User.Subscription.Model;
using Sydenor.Backend.UserStatus;
using Sydenor.Backend.Workout;
using Sydenor.Http.Downloader;
using Sydenor.UI;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Training.Command;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.Settings;
using Sydenor.UI.Training.Shifting;
using Sydenor.UI.UIToolkit;
using UnityEngine;
using UnityEngine.UIElements;
using Flags = Sydenor.Backend.FeatureFlags.IFeatureFlagManager;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// The ride start as the user container wires it: the managers that the training screens ask IoC
    /// for, the start and shifting processors on the UI controller's dispatcher, the boot scene's map
    /// light and graphics quality controller. The routes and workouts come from the given managers
    /// (as the managers hold them after sign-in); the rider and career are the rig's. It keeps the
    /// errors logged meanwhile.
    /// </summary>
    public sealed class RideStart : IDisposable
    {
        /// <summary>
        /// Kept for Ride, which sends the trainer's power through it.
        /// </summary>
        private readonly TrainingRig rig;

        /// <summary>
        /// The routes manager is required. Workouts and multiplayer fall back to fakes when null.
        /// paid chooses between an empty subscription and one that has a month left.
        /// </summary>
        public RideStart(TrainingRig rig, UIRig ui, IRouteManager routes, IWorkoutManager workouts = null, bool paid = false,
            Sydenor.Backend.Multiplayer.IMultiplayerDataManager multiplayer = null)
        {
            this.rig = rig;
            // The handler is attached first so that errors logged while the rest is built are
            // collected as well. It is the threaded variant, so messages from worker threads
            // arrive too.
            Application.logMessageReceivedThreaded += Log;
            // The rider's subscription: none, unless the test has the rider pay for a month.
            var current = new UserSubscription(new UserSubscriptionOverviewData { HasAvailableSubscription = paid, ExpiresInSeconds = paid ? 30 * 86400 : 0 },
                new global::PeldaRia.Utils.Clocks.ClockDefault());
            // The synchronous property and the async getter both return the same subscription
            // instance.
            var subscription = Fake.Of<IUserSubscriptionManager>(("get_UserSubscription", _ => current), ("GetUserSubscriptionAsync", _ => Task.FromResult(current)));
            var orchestrator = new TrainingOrchestrator();
            var videos = new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>());
            var reverseTrial = new ReverseTrialManager(subscription, Fake.Of<IBffSubscriptionClient>());
            // The signed-in rider's profile with the zones the BFF gives, as the user container hands it on.
            var zones = Zones();
            var profile = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User), ("GetUserZones", _ => zones));
            // The instance is not stored; it is created only for what its constructor does with
            // the profile.
            new Sydenor.Backend.Workout.Model.FtpZoneInfo(profile);
            // Dictionary values are built while the constructor runs, but AppState is a property
            // initializer and is already set here, so the same provider goes both to IoC and to
            // the start processor.
            var services = new Dictionary<Type, object>
            {
                [typeof(TrainingManager)] = new TrainingManager(profile, rig.Devices, rig.Career,
                    Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>(("GetCurrentUserAvatarSetup", _ => new Sydenor.Backend.Avatar.Model.UserAvatarSetup())),
                    Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(), rig.Settings, Fake.Of<Flags>()),
                [typeof(CareerManager)] = rig.Career,
                [typeof(TrainingOrchestrator)] = orchestrator,
                [typeof(KudosManager)] = new KudosManager(Fake.Of<ISignalRAppStateProvider>(), rig.Settings),
                [typeof(ReverseTrialManager)] = reverseTrial,
                [typeof(AppSettingsManager)] = new AppSettingsManager(rig.Messenger),
                [typeof(IRideScreenCustomizationManager)] = new RideScreenCustomizationManager(rig.Settings),
                [typeof(RouteVideoManager)] = videos,
                [typeof(IRouteVideoSelector)] = new RouteVideoSelector(Fake.Of<Flags>(), rig.Settings),
                [typeof(IUserProfileManager)] = profile,
                [typeof(IUserSubscriptionManager)] = subscription,
                [typeof(ISignalRAppStateProvider)] = AppState,
            };
            var rigServices = IoC.GetInstance;
            // Types in this dictionary win; every other type goes to the resolver that was there
            // before, so the rig's services stay reachable. Registering the same type again here
            // replaces the rig's entry for that type.
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : rigServices(type, key);

            // The boot scene's part: the map's light prefab, the graphics quality controller.
            var mapLight = new GameObject("MapLight");
            mapLight.AddComponent<Light>();
            // The light object is registered under the map view's resource path, so a lookup of
            // that path finds it.
            Resources.Register("MapView/MapLight", mapLight);
            // The controller is created only when no shared one exists, so a second RideStart in
            // the same run reuses the first one's controller.
            if (GraphicsQualityController.SharedInstance == null)
                new GameObject("GraphicsQuality").AddComponent<GraphicsQualityController>();

            // The user container's part: the ride start and shifting processors on the UI controller's dispatcher.
            typeof(UIController).GetProperty(nameof(UIController.AppCommandDispatcher)).SetValue(ui.Controller, Commands);
            var settings = new TrainingScreenSettingsFactory(rig.Settings, subscription, routes, Fake.Of<Sydenor.Backend.Event.IEventManager>(),
                workouts ?? Fake.Of<IWorkoutManager>(), new ARManager(Fake.Of<global::PeldaRia.Configurations.IBuildConfig>()),
                Fake.Of<Sydenor.Backend.Avatar.IAvatarInfoManager>(), Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(),
                Fake.Of<Sydenor.Backend.Training.Riders.VirtualPartner.IVirtualPartnerManager>(), Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(),
                rig.Devices, reverseTrial, multiplayer ?? Fake.Of<Sydenor.Backend.Multiplayer.IMultiplayerDataManager>(), Fake.Of<IUserProfileManager>(),
                Fake.Of<Sydenor.Backend.Friend.IFriendManager>(), new RideTutorialManager(rig.User.FirebaseUid, Fake.Of<Flags>(), Fake.Of<IBffTutorialRideClient>(), default),
                Fake.Of<Flags>(), Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>());
            // Both portal composers get fake request managers and token providers; the URL
            // provider is needed only as a constructor argument of the start processor.
            var urls = new SydenorUrlProvider(new SydenorComUrlComposer(),
                new RidersPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>()),
                new AccountPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>()));
            // The processor gets the same orchestrator, subscription, video manager and app state
            // that IoC hands out, so the screens and the processor work on shared instances.
            Commands.Register(new StartTrainingCommandProcessor(Commands, new AppStateMachine(rig.Messenger), settings,
                new TrainingOrchestratorFactory(new TrainingOrchestratorFactoryParams()), orchestrator, Fake.Of<Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager>(),
                rig.Devices, AppState, Fake.Of<Sydenor.Backend.Logging.ILoggingManager>(), Fake.Of<Sydenor.Backend.Logging.ILoggingMetadataManager>(),
                subscription, videos, Fake.Of<Flags>(), new UserStatusManager(Fake.Of<IBffUserClient>()), Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(),
                urls, Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>(), new LoadingScreenManager(Fake.Of<IBffLoadingScreensClient>())));
            // The shifting processor uses the rig's devices and messenger, the same ones the
            // training manager uses.
            Commands.Register(new ShiftingCommandProcessor(rig.Devices, rig.Messenger));
        }

        /// <summary>
        /// Tests dispatch their start commands here; it is the same dispatcher the UI controller
        /// was given.
        /// </summary>
        public AppCommandDispatcher Commands { get; } = new AppCommandDispatcher();

        // The ride's state as the companion app gets it.
        public SignalRAppStateProvider AppState { get; } = new SignalRAppStateProvider(new Sydenor.Backend.Utils.DateTimeHelper.RealDateTimeProvider());

        // The errors and exceptions logged since the start.
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Only the condition text is kept; the stack and any other log types are dropped.
        /// </summary>
        private void Log(string condition, string stack, LogType type)
        {
            // Warnings, asserts and plain logs are not kept. The lock is needed because the
            // handler can run on several threads at once.
            if (type == LogType.Exception || type == LogType.Error)
                lock (Errors)
                    Errors.Add(condition);
        }

        /// <summary>
        /// Only the log handler is detached; the IoC resolver and the registered resources are left
        /// as they are.
        /// </summary>
        public void Dispose() => Application.logMessageReceivedThreaded -= Log;

        // The rider's heart-rate and power zones (the power ones below and above the 220 W FTP), as the profile holds them.
        private static BffUserZonesContainer Zones()
        {
            // Built once per RideStart and returned by the profile's GetUserZones, so every caller
            // sees the same zones.
            var zones = new BffUserZonesContainer();
            // The four heart-rate ceilings 120, 150, 170 and 255 become Z1 to Z4, with each name
            // taken from the item's index plus one.
            zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.HeartRate,
                Items = new[] { 120, 150, 170, 255 }.Select((max, i) => (IUserZoneItem)new BffUserZoneItem { Name = "Z" + (i + 1), Color = "#888888", AbsMax = max }).ToArray()
            });
            // Z1 reaches 220 W, which is 100 % of FTP; Z2 runs from 220 to 2200 W, which is 101 %
            // to 1000 %.
            zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.Power,
                Items = new IUserZoneItem[]
                {
                    new BffUserZoneItem { Name = "Z1", Color = "#808080", PercentMax = 100, AbsMax = 220 },
                    new BffUserZoneItem { Name = "Z2", Color = "#ff0000", PercentMin = 101, PercentMax = 1000, AbsMin = 220, AbsMax = 2200 },
                }
            });
            return zones;
        }

        // A flat straight route along a meridian, a geometry point every 10 m.
        public static RouteDetail Route(int id, double meters)
        {
            // One point for each 10 m plus the start; a 20 m route gives 3 points at 0, 10 and 20
            // m. Dividing 10 by 111,195 m per degree moves each point about 10 m north.
            var points = Enumerable.Range(0, (int)(meters / 10) + 1)
                .Select(i => new RouteGeometryPointData { Latitude = 46.0 + i * 10 / 111_195.0, Longitude = 10.0, Altitude = 500, Distance = i * 10 })
                .ToArray();
            // The geometry has no video points; callers that need video timing add their own, as
            // the route-ride test does.
            return new RouteDetail(new RouteDetailContractData { Id = id, Name = "Meridian", DistanceMeters = meters, Flags = new List<string>() },
                new RouteGeometryVideoPointsData { Geometry = points });
        }

        /// <summary>
        /// The root is read from the screen's private "root" field, because the test has no public
        /// way to reach it.
        /// </summary>
        public static VisualElement Root(UitkScreen screen) =>
            (VisualElement)typeof(UitkScreen).GetField("root", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);

        // Runs frames, the trainer sending the given power, until the value is there (at most 20 s).
        public T Ride<T>(int watts, Func<T> value) where T : class
        {
            var clock = Stopwatch.StartNew();
            T result;
            // value is checked before each frame, so a result that is already there returns at
            // once, with no power sent.
            while ((result = value()) == null && clock.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(20);
                // A new trainer page goes out on every round, so the rider keeps sending the given
                // power while the frames run.
                rig.Pedal(watts);
                EngineLoop.RunFrame();
            }
            return result;
        }
    }
}
