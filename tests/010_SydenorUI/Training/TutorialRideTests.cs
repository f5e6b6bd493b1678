using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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
using Sydenor.Backend.Sys.AppCommand;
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
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WarmUp;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using Flags = Sydenor.Backend.FeatureFlags.IFeatureFlagManager;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// The tutorial ride as the app starts it: its command through the app's start processor (as the
    /// user container registers it), the loading screen, the route training screen with its warm-up
    /// and tutorial (the views that ship with the UI part), the rider's trainer carrying the rider.
    /// The route, the rider's zones and career come as the managers hold them after sign-in (to be
    /// the backend stand-in's seeded account and tutorial route once those land).
    /// </summary>
    [Collection("EngineLoop")]
    public class TutorialRideTests : IDisposable
    {
        private static readonly Type[] Screens =
            { typeof(TrainingLoadingScreen), typeof(RouteTrainingScreen), typeof(WarmUpOverlayScreen), typeof(TutorialScreen) };

        private readonly List<string> errors = new List<string>();
        private readonly UIRig ui = new UIRig(Screens
            .Select(t => (t, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", t.Name + ".uxml")))).ToArray());
        private readonly TrainingRig rig = new TrainingRig();
        private readonly AppCommandDispatcher commands = new AppCommandDispatcher();

        public TutorialRideTests()
        {
            Application.logMessageReceivedThreaded += Log;
            var subscription = Fake.Of<IUserSubscriptionManager>(
                ("get_UserSubscription", _ => new UserSubscription(new UserSubscriptionOverviewData(), new global::PeldaRia.Utils.Clocks.ClockDefault())));
            var orchestrator = new TrainingOrchestrator();
            var videos = new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>());
            var reverseTrial = new ReverseTrialManager(subscription, Fake.Of<IBffSubscriptionClient>());
            var services = new Dictionary<Type, object>
            {
                [typeof(TrainingManager)] = rig.Trainings,
                [typeof(CareerManager)] = rig.Career,
                [typeof(TrainingOrchestrator)] = orchestrator,
                [typeof(KudosManager)] = new KudosManager(Fake.Of<ISignalRAppStateProvider>(), rig.Settings),
                [typeof(ReverseTrialManager)] = reverseTrial,
                [typeof(AppSettingsManager)] = new AppSettingsManager(rig.Messenger),
                [typeof(IRideScreenCustomizationManager)] = new RideScreenCustomizationManager(rig.Settings),
                [typeof(RouteVideoManager)] = videos,
                [typeof(IRouteVideoSelector)] = new RouteVideoSelector(Fake.Of<Flags>(), rig.Settings),
                [typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User), ("GetUserZones", _ => Zones())),
                [typeof(IUserSubscriptionManager)] = subscription,
            };
            var rigServices = IoC.GetInstance;
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : rigServices(type, key);

            // The boot scene's part: the map's light prefab, the graphics quality controller.
            var mapLight = new GameObject("MapLight");
            mapLight.AddComponent<Light>();
            Resources.Register("MapView/MapLight", mapLight);
            if (GraphicsQualityController.SharedInstance == null)
                new GameObject("GraphicsQuality").AddComponent<GraphicsQualityController>();

            // The user container's part: the ride start and shifting processors on the UI controller's dispatcher.
            typeof(UIController).GetProperty(nameof(UIController.AppCommandDispatcher)).SetValue(ui.Controller, commands);
            var routes = Fake.Of<IRouteManager>(("GetRouteDetailAsync", _ => Task.FromResult(Route(200))));
            var settings = new TrainingScreenSettingsFactory(rig.Settings, subscription, routes, Fake.Of<Sydenor.Backend.Event.IEventManager>(),
                Fake.Of<Sydenor.Backend.Workout.IWorkoutManager>(), new ARManager(Fake.Of<global::PeldaRia.Configurations.IBuildConfig>()),
                Fake.Of<Sydenor.Backend.Avatar.IAvatarInfoManager>(), Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(),
                Fake.Of<Sydenor.Backend.Training.Riders.VirtualPartner.IVirtualPartnerManager>(), Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(),
                rig.Devices, reverseTrial, Fake.Of<Sydenor.Backend.Multiplayer.IMultiplayerDataManager>(), Fake.Of<IUserProfileManager>(),
                Fake.Of<Sydenor.Backend.Friend.IFriendManager>(), new RideTutorialManager(rig.User.FirebaseUid, Fake.Of<Flags>(), Fake.Of<IBffTutorialRideClient>(), default),
                Fake.Of<Flags>(), Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>());
            var urls = new SydenorUrlProvider(new SydenorComUrlComposer(),
                new RidersPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>()),
                new AccountPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>()));
            commands.Register(new StartTrainingCommandProcessor(commands, new AppStateMachine(rig.Messenger), settings,
                new TrainingOrchestratorFactory(new TrainingOrchestratorFactoryParams()), orchestrator, Fake.Of<Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager>(),
                rig.Devices, Fake.Of<ISignalRAppStateProvider>(), Fake.Of<Sydenor.Backend.Logging.ILoggingManager>(), Fake.Of<Sydenor.Backend.Logging.ILoggingMetadataManager>(),
                subscription, videos, Fake.Of<Flags>(), new UserStatusManager(Fake.Of<IBffUserClient>()), Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(),
                urls, Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>(), new LoadingScreenManager(Fake.Of<IBffLoadingScreensClient>())));
            commands.Register(new ShiftingCommandProcessor(rig.Devices, rig.Messenger));
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= Log;
            rig.Dispose();
            ui.Dispose();
        }

        private void Log(string condition, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
                lock (errors)
                    errors.Add(condition);
        }

        // The rider's heart-rate zones, as the profile holds them.
        private static BffUserZonesContainer Zones()
        {
            var zones = new BffUserZonesContainer();
            zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.HeartRate,
                Items = new[] { 120, 150, 170, 255 }.Select((max, i) => (IUserZoneItem)new BffUserZoneItem { Name = "Z" + (i + 1), Color = "#888888", AbsMax = max }).ToArray()
            });
            return zones;
        }

        // A flat straight route along a meridian, a geometry point every 10 m.
        private static RouteDetail Route(double meters)
        {
            var points = Enumerable.Range(0, (int)(meters / 10) + 1)
                .Select(i => new RouteGeometryPointData { Latitude = 46.0 + i * 10 / 111_195.0, Longitude = 10.0, Altitude = 500, Distance = i * 10 })
                .ToArray();
            return new RouteDetail(new RouteDetailContractData { Id = DefaultRoute.TutorialRouteId, Name = "Tutorial", DistanceMeters = meters },
                new RouteGeometryVideoPointsData { Geometry = points });
        }

        private static VisualElement Root(UitkScreen screen) =>
            (VisualElement)typeof(UitkScreen).GetField("root", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);

        // Runs frames, the trainer sending the given power, until the value is there (at most 20 s).
        private T Ride<T>(int watts, Func<T> value) where T : class
        {
            var clock = Stopwatch.StartNew();
            T result;
            while ((result = value()) == null && clock.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(20);
                rig.Pedal(watts);
                EngineLoop.RunFrame();
            }
            return result;
        }

        private static double Number(string text) =>
            double.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);

        [Fact]
        public void ATutorialRideStartedByItsCommandShowsTheTrainersSpeedAndDistance()
        {
            commands.Dispatch(new StartTutorialCommand());

            // The loading screen gives way to the ride with its warm-up and its tutorial on top.
            var warmUp = Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WarmUpOverlayScreen>() : null);
            Assert.NotNull(warmUp);
            Assert.Equal("Welcome to your first ride", Root(ui.Stack.GetScreen<TutorialScreen>()).Q<Label>("Title").text);
            var ride = Root(ui.Stack.GetScreen<RouteTrainingScreen>());
            using (var submit = NavigationSubmitEvent.GetPooled())
                Root(warmUp).Q<Button>("StartButton").SendEvent(submit);

            // After the countdown the trainer's 300 W carries the rider along the route profile.
            var distance = ride.Q("RouteProfileWidget").Q<Label>("DistanceCompleteLabel");
            Assert.NotNull(Ride(300, () => Number(distance.text) > 0 ? distance.text : null));
            var ridden = Number(distance.text);
            Assert.NotNull(Ride(300, () => Number(distance.text) > ridden + 20 ? distance.text : null));
            Assert.InRange(Number(ride.Q("MainWidget").Q("FirstLine").Q<Label>("Value").text), 15, 60);
            Assert.Empty(errors);
        }
    }
}
