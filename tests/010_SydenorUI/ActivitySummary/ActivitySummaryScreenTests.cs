using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Tests.SydenorUI.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using PeldaRia.Configurations;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.ActivitySummary
{
    /// <summary>
    /// A route ride finished by the rider, made into its activity as the orchestrator factory joins
    /// the ride and the upload controller, and shown on the activity summary screen from its
    /// shipped view as the route training screen shows it.
    /// </summary>
    [Collection("EngineLoop")]
    public class ActivitySummaryScreenTests : IDisposable
    {
        private readonly TrainingRig rig = new TrainingRig();
        private readonly TrainingOrchestrator orchestrator = new TrainingOrchestrator();

        public void Dispose()
        {
            orchestrator.EndTraining();
            rig.Dispose();
        }

        [Fact]
        public void AFinishedRidesSummaryShowsItsDistanceTimeAndAveragePower()
        {
            var route = new RouteDetail(new RouteDetailContractData { Id = 7, Name = "Harbour loop", DistanceMeters = 5000, CoinsForCompletion = 50 },
                new RouteGeometryVideoPointsData());
            var ride = rig.Ride(orchestrator, 5000, route);
            var buildConfig = Fake.Of<IBuildConfig>();
            var upload = new ActivityUploadOrchestratedController(new TrainingActivityFactory(new WindowsPlatformMethods(buildConfig), buildConfig),
                rig.Career, Fake.Of<IActivityManager>(), Fake.Of<IProgressReportCollector>(), Guid.NewGuid());
            ride.StateChanged += state =>
            {
                if (state == OrchestratedTrainingState.TrainingFinished)
                    upload.CreateActivity(ride.Training);
            };

            // An activity needs 30 seconds of riding.
            Assert.True(ride.TryStartTraining());
            while (ride.RouteTraining.Time < 31)
            {
                Thread.Sleep(50);
                rig.Pedal(180);
                orchestrator.Update();
                EngineLoop.RunFrame();
            }
            Assert.True(ride.TryFinishTraining());
            var rider = ride.RouteTraining.MainRider;
            var session = ride.RouteTraining.CareerSession;

            using var ui = new UIRig((typeof(ActivitySummaryScreen),
                File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(ActivitySummaryScreen) + ".uxml"))));
            var screen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();
            screen.Set(new RouteActivitySummaryViewModel(upload.MainActivity, new[] { session }, route,
                new ActivitySummaryRouteSegmentsViewModel(new List<RouteSegmentResult>()), null, null));
            Screens.Push(screen);
            UIRig.Frames(3);

            var root = screen.RootVisualElement;
            Assert.Equal("HARBOUR LOOP", root.Q<Label>("ActivityTitle").text);
            var distance = root.Q("MainValues").Q("Distance");
            Assert.True(rider.RouteDistance > 100);
            Assert.Equal("m", distance.Q<Label>("Unit").text);
            Assert.Equal(rider.RouteDistance, double.Parse(distance.Q<Label>("Value").text), 0.5);
            var time = root.Q("MainValues").Q("Time").Q<Label>("Value").text.Split(':').Select(int.Parse).ToArray();
            Assert.InRange(time[time.Length - 2] * 60 + time[time.Length - 1], 30, 33);
            var power = root.Q("PowerZones").Q("PrimaryValue");
            Assert.Equal(("180", "W"), (power.Q<Label>("ValueLabel").text, power.Q<Label>("UnitLabel").text));
        }
    }
}
