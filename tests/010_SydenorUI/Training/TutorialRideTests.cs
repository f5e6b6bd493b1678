using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend;
using Sydenor.Backend.AR;
using Sydenor.Backend.Career;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.LoadingScreens;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Tutorial;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.UserStatus;
using Sydenor.Http.Downloader;
using Sydenor.UI;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Training.Command;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.Settings;
using Sydenor.UI.Training.Shifting;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WarmUp;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using Xunit.Abstractions;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// The tutorial ride as the app starts it: its command through the app's start processor, the
    /// loading screen, the route training screen with its tutorial, the rider's trainer carrying it.
    /// The route comes from the route manager (the backend stand-in's seeded tutorial route once
    /// that lands).
    /// </summary>
    [Collection("EngineLoop")]
    public class TutorialRideTests : IDisposable
    {
        private static readonly Type[] Screens =
        {
            typeof(TrainingLoadingScreen), typeof(RouteTrainingScreen), typeof(TutorialScreen), typeof(WarmUpOverlayScreen), typeof(TrainingMenuScreen)
        };

        private readonly ITestOutputHelper output;
        private readonly List<string> log = new List<string>();
        private readonly UIRig ui = new UIRig(Screens.Select(t => (t, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", t.Name + ".uxml")))).ToArray());
        private readonly TrainingRig rig = new TrainingRig();
        private readonly AppCommandDispatcher commands = new AppCommandDispatcher();

        public TutorialRideTests(ITestOutputHelper output)
        {
            this.output = output;
            Application.logMessageReceivedThreaded += Log;
            var rigServices = IoC.GetInstance;
            var orchestrator = new TrainingOrchestrator();
            var videos = new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>());
            var services = new Dictionary<Type, object>
            {
                [typeof(TrainingManager)] = rig.Trainings,
                [typeof(CareerManager)] = rig.Career,
                [typeof(TrainingOrchestrator)] = orchestrator,
                [typeof(KudosManager)] = new KudosManager(Fake.Of<ISignalRAppStateProvider>(), rig.Settings),
                [typeof(ReverseTrialManager)] = null,
                [typeof(AppSettingsManager)] = new AppSettingsManager(rig.Messenger),
                [typeof(IAppCommandDispatcher)] = commands,
                [typeof(Sydenor.Backend.Training.Customization.IRideScreenCustomizationManager)] = new Sydenor.Backend.Training.Customization.RideScreenCustomizationManager(rig.Settings),
                [typeof(RouteVideoManager)] = videos,
                [typeof(Sydenor.Backend.Route.Video.Selection.IRouteVideoSelector)] = new Sydenor.Backend.Route.Video.Selection.RouteVideoSelector(Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>(), rig.Settings),
                [typeof(Sydenor.Backend.User.IUserProfileManager)] = Fake.Of<Sydenor.Backend.User.IUserProfileManager>(("GetUser", _ => rig.User), ("GetUserZones", _ => Zones())),
                [typeof(Sydenor.Backend.User.Subscription.IUserSubscriptionManager)] = Fake.Of<Sydenor.Backend.User.Subscription.IUserSubscriptionManager>(
                    ("get_UserSubscription", _ => new Sydenor.Backend.User.Subscription.Model.UserSubscription(new Sydenor.Backend.User.Subscription.DataContainer.UserSubscriptionOverviewData(), new global::PeldaRia.Utils.Clocks.ClockDefault()))),
            };
            var mapLight = new GameObject("MapLight");
            mapLight.AddComponent<Light>();
            Resources.Register("MapView/MapLight", mapLight);
            services[typeof(ReverseTrialManager)] = new ReverseTrialManager((Sydenor.Backend.User.Subscription.IUserSubscriptionManager)services[typeof(Sydenor.Backend.User.Subscription.IUserSubscriptionManager)], Fake.Of<IBffSubscriptionClient>());
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : rigServices(type, key);
            typeof(UIController).GetProperty(nameof(UIController.AppCommandDispatcher)).SetValue(ui.Controller, commands);

            var route = Fake.Of<IRouteManager>(("GetRouteDetailAsync", _ => Task.FromResult(Route(200))));
            var settings = new TrainingScreenSettingsFactory(rig.Settings, Fake.Of<Sydenor.Backend.User.Subscription.IUserSubscriptionManager>(), route,
                Fake.Of<Sydenor.Backend.Event.IEventManager>(), Fake.Of<Sydenor.Backend.Workout.IWorkoutManager>(), new ARManager(Fake.Of<global::PeldaRia.Configurations.IBuildConfig>()),
                Fake.Of<Sydenor.Backend.Avatar.IAvatarInfoManager>(), Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(), Fake.Of<Sydenor.Backend.Training.Riders.VirtualPartner.IVirtualPartnerManager>(),
                Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(), rig.Devices, (ReverseTrialManager)services[typeof(ReverseTrialManager)],
                Fake.Of<Sydenor.Backend.Multiplayer.IMultiplayerDataManager>(), Fake.Of<Sydenor.Backend.User.IUserProfileManager>(), Fake.Of<Sydenor.Backend.Friend.IFriendManager>(),
                new RideTutorialManager(rig.User.FirebaseUid, Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>(), Fake.Of<IBffTutorialRideClient>(), default),
                Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>(), Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>());
            commands.Register(new StartTrainingCommandProcessor(commands, new AppStateMachine(rig.Messenger), settings,
                new TrainingOrchestratorFactory(new TrainingOrchestratorFactoryParams()), orchestrator, Fake.Of<Sydenor.Backend.Training.Analytics.ITrainingAnalyticsManager>(),
                rig.Devices, Fake.Of<ISignalRAppStateProvider>(), Fake.Of<Sydenor.Backend.Logging.ILoggingManager>(), Fake.Of<Sydenor.Backend.Logging.ILoggingMetadataManager>(),
                Fake.Of<Sydenor.Backend.User.Subscription.IUserSubscriptionManager>(),
                videos, Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>(), new UserStatusManager(Fake.Of<IBffUserClient>()),
                Fake.Of<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>(),
                new SydenorUrlProvider(new SydenorComUrlComposer(), new RidersPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>()),
                    new AccountPortalUrlComposer(Fake.Of<Sydenor.Http.IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>())),
                Fake.Of<Sydenor.Backend.Avatar.IUserAvatarManager>(),
                new LoadingScreenManager(Fake.Of<IBffLoadingScreensClient>())));
            commands.Register(new ShiftingCommandProcessor(rig.Devices, rig.Messenger));
            if (Sydenor.UI.Sys.GraphicQuality.GraphicsQualityController.SharedInstance == null)
                new GameObject("GraphicsQuality").AddComponent<Sydenor.UI.Sys.GraphicQuality.GraphicsQualityController>();
        }

        private void Log(string condition, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
                lock (log)
                    log.Add(type + ": " + condition + "\n   " + string.Join("\n   ", (stack ?? "").Split('\n').Where(x => x.Contains("Sydenor") && !x.Contains("Tests")).Take(5)));
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= Log;
            foreach (var l in log.GroupBy(x => x)) output.WriteLine(l.Count() + "x " + l.Key);
            rig.Dispose();
            ui.Dispose();
        }

        // The rider's heart-rate zones, as the profile holds them.
        private static Sydenor.Backend.User.Model.BffUserZonesContainer Zones()
        {
            var zones = new Sydenor.Backend.User.Model.BffUserZonesContainer();
            zones.AddZone(new Sydenor.Backend.User.Model.BffUserZoneItemsContainer
            {
                Type = Sydenor.Backend.User.Model.ZoneType.HeartRate,
                Items = new[] { 120, 150, 170, 255 }.Select((max, i) => (Sydenor.Backend.User.Model.IUserZoneItem)new Sydenor.Backend.User.Model.BffUserZoneItem { Name = "Z" + (i + 1), Color = "#888888", AbsMax = max }).ToArray()
            });
            return zones;
        }

        // A straight route along a meridian, a geometry point every 10 m.
        private static RouteDetail Route(double meters)
        {
            var points = Enumerable.Range(0, (int)(meters / 10) + 1)
                .Select(i => new RouteGeometryPointData { Latitude = 46.0 + i * 10 / 111_195.0, Longitude = 10.0, Altitude = 500, Distance = i * 10 })
                .ToArray();
            return new RouteDetail(new RouteDetailContractData { Id = DefaultRoute.TutorialRouteId, Name = "Tutorial", DistanceMeters = meters },
                new RouteGeometryVideoPointsData { Geometry = points });
        }

        private static VisualElement Root(Sydenor.UI.UIToolkit.UitkScreen screen) =>
            (VisualElement)typeof(Sydenor.UI.UIToolkit.UitkScreen).GetField("root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);

        // Runs frames, the trainer sending the given power, until the value is there (or 20 s pass).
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
            double.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void ATutorialRideStartedByItsCommandShowsTheTrainersSpeedAndDistance()
        {
            commands.Dispatch(new StartTutorialCommand());

            // The loading screen gives way to the ride, its warm-up and its tutorial.
            var warmUp = Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WarmUpOverlayScreen>() : null);
            Assert.NotNull(warmUp);
            Assert.Equal("Welcome to your first ride", Root(ui.Stack.GetScreen<TutorialScreen>()).Q<Label>("Title").text);
            var ride = Root(ui.Stack.GetScreen<RouteTrainingScreen>());
            using (var submit = NavigationSubmitEvent.GetPooled())
                Root(warmUp).Q<Button>("StartButton").SendEvent(submit);

            // After the countdown the trainer's 300 W carries the rider along the route.
            var distance = ride.Q("RouteProfileWidget").Q<Label>("DistanceCompleteLabel");
            Assert.NotNull(Ride(300, () => Number(distance.text) > 0 ? distance.text : null));
            var ridden = Number(distance.text);
            Assert.NotNull(Ride(300, () => Number(distance.text) > ridden + 20 ? distance.text : null));
            var speed = ride.Q("MainWidget").Q("FirstLine").Q<Label>("Value").text;
            output.WriteLine(distance.text + " " + speed + " " + ride.Q<Label>("TimeValue").text);
            Assert.InRange(Number(speed), 15, 60);
            Assert.Empty(log);
        }
    }
}
