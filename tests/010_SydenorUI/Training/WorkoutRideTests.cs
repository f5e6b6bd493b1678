using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using PeldaRia.Analytics;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Workout.Training;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using Sydenor.UI.UIToolkit.Training.WorkoutAdjustment;
using Sydenor.UI.UIToolkit.Training.WorkoutErgModeSwitch;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// A structured workout as the app starts it: its command through the app's start processor, the
    /// loading screen, the workout training screen (the view that ships with the UI part) with its
    /// start dialog, the rider's trainer. The workout and its route come as the managers hold them
    /// after sign-in.
    /// </summary>
    [Collection("EngineLoop")]
    public class WorkoutRideTests : IDisposable
    {
        private static readonly Type[] Screens = { typeof(TrainingLoadingScreen), typeof(WorkoutTrainingScreen) };

        // 4 s at 50 % of the FTP, then 10 min at 100 %.
        private const string Workout =
            "{\"id\":31,\"name\":\"Steps\",\"duration\":604,\"intervals\":[" +
            "{\"duration\":4,\"primaryType\":3,\"primaryValue\":50,\"primaryPhaseType\":1,\"primaryIntervalType\":1}," +
            "{\"duration\":600,\"primaryType\":3,\"primaryValue\":100,\"primaryPhaseType\":1,\"primaryIntervalType\":1}]}";

        private readonly UIRig ui = new UIRig(Screens
            .Select(t => (t, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", t.Name + ".uxml")))).ToArray());
        private readonly TrainingRig rig = new TrainingRig();
        private readonly RideStart start;
        // The multiplayer server that the route's info names: none, unless a test rides with others.
        private MultiplayerServerInfo server;
        private readonly WorkoutDetail workout;

        public WorkoutRideTests()
        {
            workout = new WorkoutDetail(JsonSerializer.Deserialize<WorkoutDetailContractData>(Workout,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }), isFavourite: false);
            start = new RideStart(rig, ui, Fake.Of<IRouteManager>(("GetRouteDetailAsync", _ => Task.FromResult(RideStart.Route(93582, 2000)))),
                Fake.Of<IWorkoutManager>(("GetWorkoutAsync", _ => Task.FromResult(workout))), paid: true,
                multiplayer: Fake.Of<IMultiplayerDataManager>(("GetRouteInfoAsync", _ => Task.FromResult(server))));
        }

        public void Dispose()
        {
            start.Dispose();
            rig.Dispose();
            ui.Dispose();
        }

        [Fact]
        public void AWorkoutStartedByItsCommandShowsTheTargetPowerOfEachStep()
        {
            start.Commands.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateWorkout(31, 0)));

            // The loading screen gives way to the workout screen with its start dialog.
            var screen = start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WorkoutTrainingScreen>() : null);
            Assert.NotNull(screen);
            using (var submit = NavigationSubmitEvent.GetPooled())
                screen.CurrentDialog.Root.Q<Button>("StartButton").SendEvent(submit);

            // The current interval's target: half the rider's 220 W FTP, then all of it.
            var list = RideStart.Root(screen).Q("WorkoutListWidget");
            string Target(string watts) => list.Q("List").Children().FirstOrDefault(i => i.Q("Background").ClassListContains("current"))
                ?.Q<Label>("Power").text is { } text && text.StartsWith(watts) ? text : null;
            Assert.NotNull(start.Ride(110, () => Target("110")));
            Assert.Equal("1", list.Q<Label>("CurrentSegmentIndex").text);
            Assert.NotNull(start.Ride(110, () => Target("220")));
            Assert.Equal("2", list.Q<Label>("CurrentSegmentIndex").text);
            Assert.Empty(start.Errors);
        }

        [Fact]
        public void TheStepsStillToComeAreShownAsFollowing()
        {
            start.Commands.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateWorkout(31, 0)));
            var screen = start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WorkoutTrainingScreen>() : null);
            Assert.NotNull(screen);
            using (var submit = NavigationSubmitEvent.GetPooled())
                screen.CurrentDialog.Root.Q<Button>("StartButton").SendEvent(submit);

            // While the first step runs, the second is the one still to come.
            var list = RideStart.Root(screen).Q("WorkoutListWidget").Q("List");
            var rows = start.Ride(110, () => list.Children().Select(i => i.Q("Background")).ToList() is { Count: 2 } r
                && r[0].ClassListContains("current") ? r : null);
            Assert.NotNull(rows);
            Assert.False(rows[0].ClassListContains("following"));
            Assert.True(rows[1].ClassListContains("following"));
            Assert.Empty(start.Errors);
        }

        [Fact]
        public void AWorkoutWithOthersEndedWhileItsActivityIsStillReportedSendsItsNetworkMonitoring()
        {
            // The route's multiplayer server (in summary, only its broadcast); the activity report
            // answers only after the screen has closed, as over the network.
            server = new MultiplayerServerInfo("127.0.0.1:5080", ConnectionLimitationStatus.BroadCast);
            var report = new TaskCompletionSource<bool>();
            var sent = false;
            var networkEvent = Fake.Of<IAnalyticEventDataCollector>(("get_HasParams", _ => true), ("ContainsAndHasValue", _ => true),
                ("SendAsync", _ => { sent = true; return Task.CompletedTask; }));
            var buildConfig = Fake.Of<global::PeldaRia.Configurations.IBuildConfig>();
            var activities = new TrainingActivityFactory(new WindowsPlatformMethods(buildConfig), buildConfig);
            var services = IoC.GetInstance;
            IoC.GetInstance = (type, key) =>
                type == typeof(ITrainingActivityFactory) ? activities
                : type == typeof(ITrainingAnalyticsManager) ? Fake.Of<ITrainingAnalyticsManager>(("SendActivityCompletedAsync", _ => report.Task))
                : type == typeof(IAnalyticEventManager) ? Fake.Of<IAnalyticEventManager>(("CreateEventDataCollector", a =>
                    a.Length == 0 ? null : "activity_network_event".Equals(a[0]) ? networkEvent : Fake.Of<IAnalyticEventDataCollector>()))
                : services(type, key);

            start.Commands.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateWorkout(31, 0)));
            var screen = start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WorkoutTrainingScreen>() : null);
            Assert.NotNull(screen);
            using (var submit = NavigationSubmitEvent.GetPooled())
                screen.CurrentDialog.Root.Q<Button>("StartButton").SendEvent(submit);
            // The ride runs: its first step is the current one.
            var list = RideStart.Root(screen).Q("WorkoutListWidget");
            Assert.NotNull(start.Ride(110, () => list.Q<Label>("CurrentSegmentIndex").text == "1" ? "" : null));

            // The rider ends the ride; the report comes back after the screen has closed.
            ((WorkoutTrainingScreenController)screen.BaseController).EndRide(forceEnd: true);
            report.SetResult(true);
            start.Ride(0, () => sent ? "" : null);

            Assert.True(sent);
        }

        // A workout whose training is in manual resistance mode shows the ERG button as off.
        [Fact]
        public void TheErgButtonOfATrainingInManualModeShowsOff()
        {
            var view = VisualTreeAsset.FromUxml(File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(WorkoutTrainingScreen) + ".uxml")),
                nameof(WorkoutTrainingScreen)).CloneTree().Q("ErgModeWidget");
            var widget = new ErgModeWidget(view);
            var training = rig.Trainings.CreateWorkoutTraining(workout, RideStart.Route(93582, 2000), TrainingRig.Route(2000), Guid.NewGuid());
            training.ClassicWorkoutControlMode = ResistanceControlMode.SimMode;

            widget.SetTraining(training);

            Assert.True(view.Q<Button>("ErgModeButton").ClassListContains("off"));
        }

        // The companion's power increase, arriving before the workout screen has its training, does nothing.
        [Fact]
        public void TheCompanionsPowerIncreaseBeforeTheTrainingIsSetDoesNothing()
        {
            var view = VisualTreeAsset.FromUxml(File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(WorkoutTrainingScreen) + ".uxml")),
                nameof(WorkoutTrainingScreen)).CloneTree().Q("WorkoutAdjustmentWidget");
            var widget = new WorkoutAdjustmentWidget(view);
            var training = rig.Trainings.CreateWorkoutTraining(workout, RideStart.Route(93582, 2000), TrainingRig.Route(2000), Guid.NewGuid());
            widget.Init(new WorkoutEffortController(training), null);

            ((IHandle<CompAppActionMessage>)widget).Handle(new CompAppActionMessage(CompAppIncomingActionType.IncreasePower));

            Assert.Equal(1, training.EffortMultiplicator);
        }
    }
}
