using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BackendStandIn;
using Caliburn.Micro;
using PeldaRia.AR.Objects;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Health;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.ProgressReport;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.Start;
using Sydenor.Tests.SydenorUI;
using Sydenor.Tests.SydenorUI.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI;
using Sydenor.UI.Training;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using Sydenor.UI.Training.Settings;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using PeldaRia.Configurations;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;
using WorkoutQuery = Sydenor.Backend.Workout.Search.Model.SearchQuery;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The catalog, the ride start, and the upload and summary after a ride, through the app's own
    /// managers and screens against the backend stand-in's seeded routes and workouts.
    /// </summary>
    [Collection("EngineLoop")]
    public class RideTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a server of its own;
        /// Dispose releases it when the test ends.
        /// </summary>
        private readonly StandInServer server = new StandInServer();

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Finds the seeded account by email, starts the app on the server and signs in with a
        /// custom token issued for that account. It returns the account so a test can change its
        /// state, such as paying, or read its uid.
        /// </summary>
        private Account SignInThroughTheApp(string email)
        {
            var rider = server.Host.State.AccountByEmail(email);
            var login = server.StartApp();
            OnLoop(() => login.LoginByCustomToken(server.Host.State.IssueCustomToken(rider)));
            return rider;
        }

        [Fact]
        public void AnImportedWorkoutIsFoundByALaterSearch()
        {
            SignInThroughTheApp("ben@example.com");
            var workouts = IoC.Get<IWorkoutManager>();
            // A minutes-percent course: 10 minutes at 60 percent, then 10 minutes at 95 percent,
            // under a description header.
            const string file = "[COURSE HEADER]\nDESCRIPTION = Two blocks\nMINUTES PERCENT\n[END COURSE HEADER]\n[COURSE DATA]\n0 60\n10 60\n10 95\n20 95\n[END COURSE DATA]\n";

            // The id returned by the import is the one the search result must carry.
            var imported = OnLoop(() => workouts.ImportWorkoutAsync("Tempo blocks.mrc", file));
            // The search text is lower-case "tempo" with no tags, yet the test expects it to match
            // "Tempo blocks".
            var found = OnLoop(() => workouts.SearchAsync(new WorkoutQuery(new WorkoutFilterData(searchedText: "tempo", selectedTags: new string[0]))));

            // Assert.Single also proves that no seeded workout matches the text.
            var workout = Assert.IsType<WorkoutTileViewModel>(Assert.Single(found.Items));
            // The expected name is the file name without ".mrc", not the DESCRIPTION line of the
            // file.
            Assert.Equal(("Tempo blocks", imported.WorkoutId), (workout.Name, workout.Id));
        }

        [Fact]
        public void TheWorkoutsTabOffersTheWorkoutImport()
        {
            SignInThroughTheApp("ben@example.com");

            // The provider is resolved from the app that was just signed in, so it reads the tab
            // as this rider sees it.
            var tab = OnLoop(() => IoC.Get<IContentProvider>().GetContentContainerAsync(new DashboardScreenAddress(DashboardScreenTab.WorkoutTab)));

            // The tab must be composite and hold exactly one upload container among its children.
            Assert.Single(Assert.IsAssignableFrom<ICompositeContentContainer>(tab).Containers.OfType<WorkoutUploadContainer>());
        }

        [Fact]
        public void ARouteRideIsRefusedForAnUnpaidRiderAndStartsOnceTheRiderPays()
        {
            // Anna is seeded unpaid, and the refusal below depends on that.
            var anna = SignInThroughTheApp("anna@example.com");
            var settings = IoC.Get<ITrainingScreenSettingsFactory>();

            // CreateRide(1) asks for route 1, and the factory throws before any training exists.
            var refused = Assert.Throws<TrainingStartException>(() => OnLoop(() => settings.CreateSettingsAsync(TrainingPrepareSettingsData.CreateRide(1), CancellationToken.None)));
            Assert.Equal(TrainingStartFailureReason.SubscriptionExpired, refused.Reason);

            // Only the server's state changes. The same factory instance is reused, so its second
            // call must see the new paid state.
            server.Host.State.SetPaid(anna, TimeSpan.FromDays(30));
            var ride = OnLoop(() => settings.CreateSettingsAsync(TrainingPrepareSettingsData.CreateRide(1), CancellationToken.None));
            Assert.Equal(1, ride.Route.Id);
        }

        [Fact]
        public void AFinishedRidesActivityIsUploadedCountsInTheRidersStatisticsAndShowsOnItsSummary()
        {
            var ben = server.Host.State.AccountByEmail("ben@example.com");
            // This sign-in uses a bare login manager instead of the started app. Every manager
            // this ride needs is built by hand below.
            OnLoop(() => server.NewLoginManager().LoginByCustomToken(server.Host.State.IssueCustomToken(ben)));
            var users = BffClientFactory.CreateUserClient(server.Bff, server.BffOptions);
            var activityClient = BffClientFactory.CreateActivityClient(server.Bff, server.BffOptions);
            // The ride count is the value of the lifetime statistic whose type is Count. It is
            // read once before the ride and once after the upload.
            float Rides() => OnLoop(() => users.GetUserStatisticsAsync()).Data.Lifetime.Single(s => s.Type == StatisticType.Count).Value;
            var before = Rides();
            var wallet = BffClientFactory.CreateWalletClient(server.Bff, server.BffOptions);
            var career = BffClientFactory.CreateCareerClient(server.Bff, server.BffOptions);
            (int Coins, int Experience) Rewards() => (OnLoop(() => wallet.GetBalance()).Amount, OnLoop(() => career.GetUserStatus()).Experience);
            // The rider's coins and experience before the ride. The last assertion expects them to
            // grow by exactly what the summary shows as earned.
            var rewards = Rewards();

            // Disposed at the end of the test through the using declaration.
            using var rig = new TrainingRig();
            // The heart rate zones that the rider's zones from the BFF hold beside the power zones.
            rig.Zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.HeartRate, Items = new IUserZoneItem[] { new BffUserZoneItem { Name = "Z1", Color = "#808080", AbsMax = 190 } }
            });
            var orchestrator = new TrainingOrchestrator();
            var registry = new ActivityServerIdRegistry();
            // The activity manager gets a DAO for the rider's uid, the server's request manager
            // and the activity client; the health manager and the SignalR state provider are
            // fakes. The one registry instance goes to both the media storage manager and the
            // activity manager.
            var activities = new ActivityManager(new ActivityDao(ben.Uid), server.Requests, activityClient, Fake.Of<IHealthActivityManager>(),
                new SnapshotManager(new ActivityMediaRemoteStorageManager(server.Requests, activityClient, registry), Fake.Of<Sydenor.Backend.Network.SignalR.AppState.ISignalRAppStateProvider>()),
                registry);
            var buildConfig = Fake.Of<IBuildConfig>();
            // The main activity gets a fresh Guid on every run. Its activity is built by a factory
            // from Windows platform methods and a fake build config.
            var upload = new ActivityUploadOrchestratedController(new TrainingActivityFactory(new WindowsPlatformMethods(buildConfig), buildConfig),
                rig.Career, activities, Fake.Of<IProgressReportCollector>(), Guid.NewGuid());
            // The seeded route 1 supplies the distance and completion coins for the route detail,
            // so the summary works from the server's own figures.
            var lakeside = server.Host.State.Routes.Single(r => r.Id == 1);
            var route = new RouteDetail(new RouteDetailContractData { Id = 1, Name = "Lakeside Loop", DistanceMeters = lakeside.DistanceMeters, CoinsForCompletion = lakeside.CoinsForCompletion },
                new RouteGeometryVideoPointsData());
            var ride = rig.Ride(orchestrator, 5000, route);
            // The handler is attached before the start so that reaching TrainingFinished, through
            // TryFinishTraining, creates the activity and starts its upload.
            ride.StateChanged += state =>
            {
                if (state == OrchestratedTrainingState.TrainingFinished)
                    upload.CreateActivity(ride.Training);
            };
            // An activity needs 30 seconds of riding.
            Assert.True(ride.TryStartTraining());
            // The loop rides until the route time reaches 31 s, one past the 30-second minimum.
            // Each pass sleeps 50 ms, pedals at 180, updates the orchestrator and runs one engine
            // frame.
            while (ride.RouteTraining.Time < 31)
            {
                Thread.Sleep(50);
                rig.Pedal(180);
                orchestrator.Update();
                EngineLoop.RunFrame();
            }
            Assert.True(ride.TryFinishTraining());
            // Waits for the main activity's upload task before the upload state is checked.
            OnLoop(() => upload.UploadMainActivityTask);

            // The upload state is looked up by the activity's local id.
            Assert.Equal(ActivityUploadState.Uploaded, activities.GetActivityUploadState(upload.MainActivity.LocalId));
            // Exactly one more ride counted on the server.
            Assert.Equal(before + 1, Rides());

            // The summary screen from its shipped view, as the route training screen shows it.
            using var ui = new UIRig((typeof(ActivitySummaryScreen),
                File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(ActivitySummaryScreen) + ".uxml"))));
            // The screen is built by the screens manager after the UI rig has registered its view
            // file.
            var screen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();
            // The view model gets the uploaded activity, the ride's career session, the route, an
            // empty list of segment results and two nulls.
            var summary = new RouteActivitySummaryViewModel(upload.MainActivity, new[] { ride.RouteTraining.CareerSession }, route,
                new ActivitySummaryRouteSegmentsViewModel(new List<RouteSegmentResult>()), null, null);
            screen.Set(summary);
            Screens.Push(screen);
            // Three frames let the pushed screen build and bind its labels. The ride's training is
            // ended only after that.
            UIRig.Frames(3);
            orchestrator.EndTraining();

            var root = screen.RootVisualElement;
            // The title is the route's name in upper case.
            Assert.Equal("LAKESIDE LOOP", root.Q<Label>("ActivityTitle").text);
            var distance = root.Q("MainValues").Q("Distance");
            // Checking for more than 100 m first keeps the distance comparison from passing on a
            // ride that never moved.
            Assert.True(ride.RouteTraining.MainRider.RouteDistance > 100);
            Assert.Equal("m", distance.Q<Label>("Unit").text);
            // The distance is shown in metres and must match the rider's route distance within 0.5
            // m.
            Assert.Equal(ride.RouteTraining.MainRider.RouteDistance, double.Parse(distance.Q<Label>("Value").text), 0.5);
            var time = root.Q("MainValues").Q("Time").Q<Label>("Value").text.Split(':').Select(int.Parse).ToArray();
            // The time label is split on ':' and its last two parts are taken as minutes and
            // seconds. For example, "0:31" gives 0*60+31 = 31, which falls in the range 30 to 33.
            Assert.InRange(time[time.Length - 2] * 60 + time[time.Length - 1], 30, 33);
            var power = root.Q("PowerZones").Q("PrimaryValue");
            // The summary's primary power value is the constant 180 pedalled in the loop, with the
            // unit W.
            Assert.Equal(("180", "W"), (power.Q<Label>("ValueLabel").text, power.Q<Label>("UnitLabel").text));
            // The summary's experience and coins are the rider's from then on.
            Assert.True(summary.EarnedCoins > 0 && summary.EarnedExperience > 0);
            // The wallet and career read back from the server must be the earlier values plus the
            // summary's earned amounts.
            Assert.Equal((rewards.Coins + summary.EarnedCoins, rewards.Experience + summary.EarnedExperience), Rewards());
        }

        /// <summary>
        /// Collects every DeviceDiscoveredMessage published on the event aggregator. Handle and
        /// Trainer lock the same list because discoveries can arrive while the test polls it.
        /// </summary>
        private sealed class Found : IHandle<DeviceDiscoveredMessage>
        {
            public readonly List<DeviceInfo> Devices = new List<DeviceInfo>();

            /// <summary>
            /// Returns the most recently discovered device that supports cycling power, or null
            /// until one has been found.
            /// </summary>
            public DeviceInfo Trainer()
            {
                lock (Devices)
                    return Devices.LastOrDefault(d => d.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingPower));
            }

            public void Handle(DeviceDiscoveredMessage message)
            {
                lock (Devices) Devices.Add(message.DeviceInfo);
            }
        }

        [Fact]
        public void ASnapshotTakenOnAPaidVideoRouteRideIsUploadedToTheServer()
        {
            // The rider's smart trainer (the devices file's), found by a scan and paired as the Sensors screen pairs it.
            System.IO.File.WriteAllText(DevicesFile.FilePath, "{\"antStick\":true,\"ant\":[{\"type\":\"trainer\",\"deviceNumber\":12001,\"power\":200}]}");
            var anna = SignInThroughTheApp("anna@example.com");
            // Paying lets route 2 start; an unpaid rider is refused a route ride, as the refusal
            // test shows.
            server.Host.State.SetPaid(anna, TimeSpan.FromDays(30));
            var found = new Found();
            // The subscription is made before StartScan so that no discovery message arrives
            // before the collector is listening.
            IoC.Get<IEventAggregator>().Subscribe(found);
            var adapter = IoC.Get<MainDeviceAdapter>();
            adapter.StartScan();
            // Polls until a cycling power device has been discovered.
            RunUntil(() => found.Trainer() != null);
            // The found trainer becomes the device set's cycling power source.
            IoC.Get<DeviceSetManager>().SetSource(DeviceSourceType.CyclingPower, adapter.CreateDevice(found.Trainer()));

            // The seed's video route, with the AR data (camera samples along its 50 m) that the server computes for it.
            var settings = OnLoop(() => IoC.Get<ITrainingScreenSettingsFactory>().CreateSettingsAsync(TrainingPrepareSettingsData.CreateRide(2), CancellationToken.None));
            // The boot scene's UI root with its controller, which the AR scene looks up, and its player's prefabs (the riders'
            // skeletons); its screens are not built here.
            var ui = new GameObject("UI");
            ui.AddComponent<UIController>();
            var prefabs = new GameObject("Prefabs");
            // The holder is deactivated before PlayerPrefabs gets its transform; in Unity, the
            // children of an inactive object are inactive too.
            prefabs.SetActive(false);
            BootScene.PlayerPrefabs(prefabs.transform);
            var orchestrator = IoC.Get<TrainingOrchestrator>();
            // The bundle is created from the paid route's settings while the UI object is still
            // active.
            var bundle = IoC.Get<TrainingOrchestratorFactory>().CreateTrainingBundle(settings);
            ui.SetActive(false);
            // The orchestrator gets the bundle's controller map and its preparable, updatable,
            // endable and disposable lists.
            orchestrator.StartTraining(bundle.TypeToController, bundle.Preparables, bundle.QueuedUpdatables, bundle.Updatables, bundle.Endables, bundle.Disposables, CancellationToken.None);
            var ride = orchestrator.RequireController<RouteTrainingOrchestratedController>();
            // Each poll updates the orchestrator until the route controller reports Training.
            RunUntil(() => { orchestrator.Update(); return ride.State == OrchestratedTrainingState.Training; });

            // The snapshot shortcut.
            ui.GetComponent<InputController>().Screenshot();
            // Each poll updates the orchestrator and asks the snapshot manager for this session's
            // uploaded images, until there is exactly one.
            RunUntil(() => { orchestrator.Update(); return OnLoop(() => IoC.Get<ISnapshotManager>().GetUploadedSnapshots(settings.SessionId)).UploadedImages.Count == 1; });
            // The rider rides on the video as a model.
            Assert.IsType<RiderRenderer>(orchestrator.RequireController<ArOrchestratedController>().ArController.GetRiderObject(anna.Uid));

            // The training is ended before the objects created here are destroyed.
            orchestrator.EndTraining();
            UnityEngine.Object.Destroy(ui);
            UnityEngine.Object.Destroy(prefabs);
        }
    }
}
