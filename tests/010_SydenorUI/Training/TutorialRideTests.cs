using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Route;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WarmUp;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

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

        private readonly UIRig ui = new UIRig(Screens
            .Select(t => (t, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", t.Name + ".uxml")))).ToArray());
        private readonly TrainingRig rig = new TrainingRig();
        private readonly RideStart start;

        public TutorialRideTests()
        {
            var routes = Fake.Of<IRouteManager>(("GetRouteDetailAsync", _ => Task.FromResult(RideStart.Route(DefaultRoute.TutorialRouteId, 200))));
            start = new RideStart(rig, ui, routes);
        }

        public void Dispose()
        {
            start.Dispose();
            rig.Dispose();
            ui.Dispose();
        }

        private static double Number(string text) =>
            double.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);

        [Fact]
        public void ATutorialRideStartedByItsCommandShowsTheTrainersSpeedAndDistance()
        {
            start.Commands.Dispatch(new StartTutorialCommand());

            // The loading screen gives way to the ride with its warm-up and its tutorial on top.
            var warmUp = start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<WarmUpOverlayScreen>() : null);
            Assert.NotNull(warmUp);
            Assert.Equal("Welcome to your first ride", RideStart.Root(ui.Stack.GetScreen<TutorialScreen>()).Q<Label>("Title").text);
            var ride = RideStart.Root(ui.Stack.GetScreen<RouteTrainingScreen>());
            using (var submit = NavigationSubmitEvent.GetPooled())
                RideStart.Root(warmUp).Q<Button>("StartButton").SendEvent(submit);

            // After the countdown the trainer's 300 W carries the rider along the route profile.
            var distance = ride.Q("RouteProfileWidget").Q<Label>("DistanceCompleteLabel");
            Assert.NotNull(start.Ride(300, () => Number(distance.text) > 0 ? distance.text : null));
            var ridden = Number(distance.text);
            Assert.NotNull(start.Ride(300, () => Number(distance.text) > ridden + 20 ? distance.text : null));
            Assert.InRange(Number(ride.Q("MainWidget").Q("FirstLine").Q<Label>("Value").text), 15, 60);
            Assert.Empty(start.Errors);
        }

        [Fact]
        public void TheCompanionsHideInterfaceHidesTheRidesInterfaceAndTheCompanionIsToldSo()
        {
            start.Commands.Dispatch(new StartTutorialCommand());
            Assert.NotNull(start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<RouteTrainingScreen>() : null));

            Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>().PublishOnUIThread(new CompAppActionMessage(CompAppIncomingActionType.ToggleGui));
            UIRig.Frames(2);

            Assert.False(Assert.IsType<AppTrainingSessionData>(start.AppState.AppState).GuiVisible);
        }
    }
}
