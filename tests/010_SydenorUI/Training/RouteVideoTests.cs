/*
 * Runs a video route ride end to end with the orchestrator. The test builds a route detail whose
 * video points tie 0 m to 0 s and 20 m to 6 s, a ride controller over a 20 m trainer route, and a
 * video controller sharing the same settings and messenger. The orchestrator first prepares the
 * video and then updates the ride. Each engine frame's video frame is mapped back to a route
 * distance and compared with the rider's distance up to the finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Caliburn.Micro;
using PeldaRia.Analytics;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Http.Downloader;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// A video route ride as the orchestrator factory builds it: the route's video controller plays
    /// the route's MP4 file (the backend stand-in's seed video) while the trainer carries the rider.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteVideoTests : IDisposable
    {
        private readonly TrainingRig rig = new TrainingRig();
        private readonly TrainingOrchestrator orchestrator = new TrainingOrchestrator();

        public void Dispose()
        {
            orchestrator.EndTraining();
            rig.Dispose();
        }

        [Fact]
        public void TheVideoFollowsTheRidersDistance()
        {
            var appSettings = new AppSettingsManager(rig.Messenger);
            // Keeps the rig's resolver so that every type not handled below still resolves as the
            // rig set it.
            var rigServices = IoC.GetInstance;
            // The same appSettings instance is later handed to the video controller, so the
            // controller and anything resolved through IoC see one settings object.
            IoC.GetInstance = (type, key) =>
                type == typeof(AppSettingsManager) ? appSettings :
                type == typeof(IVideoPlayerFactory) ? new VideoPlayerFactory(Fake.Of<IFeatureFlagManager>()) :
                rigServices(type, key);
            // Adds the component only when no shared instance exists yet, so tests in the same
            // collection do not stack duplicates.
            if (GraphicsQualityController.SharedInstance == null)
                new GameObject("GraphicsQuality").AddComponent<GraphicsQualityController>();

            // 20 m of route along the six seconds of video.
            var route = new RouteDetail(
                new RouteDetailContractData
                {
                    Id = 7, DistanceMeters = 20, IsVideoRoute = true,
                    VideoGenerations = new[] { new VideoGenerationContractData { Generation = 1, Videos = new List<VideoContractData> {
                        new VideoContractData { Url = Path.Combine(AppContext.BaseDirectory, "Data", "route-video.mp4"), Quality = 720, Fps = "29.97" } } } },
                },
                new RouteGeometryVideoPointsData { VideoPoints = new[] { new RouteVideoPointData { Distance = 0, VideoTime = 0 }, new RouteVideoPointData { Distance = 20, VideoTime = 6 } } });
            EngineLoop.RunFrame();
            var settings = TrainingScreenSettings.CreateTraining(route, null, null, null, null, null, null, null, null, Guid.NewGuid(), null);
            // The trainer route is also 20 m, matching the route detail's DistanceMeters, so the
            // rider's finish lines up with the last video point.
            var ride = new RouteTrainingOrchestratedController(rig.Trainings, TrainingRig.Route(20), settings, rig.Settings, rig.Messenger);
            var video = new RouteVideoOrchestratedController(
                new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>()),
                appSettings, new RouteVideoSelector(Fake.Of<IFeatureFlagManager>(), rig.Settings), rig.Settings,
                Fake.Of<IAnalyticEventManager>(), settings, rig.Messenger);
            // video.Video and its Rider are only touched after InitVideo has run.
            video.InitVideo();
            var rider = ride.RouteTraining.MainRider;
            video.Video.Rider = rider;
            // Controllers are keyed by their runtime type. Only the video is in the preparables
            // list and only the ride in the updatables list, so orchestrator.Update advances the
            // ride alone.
            orchestrator.StartTraining(new Dictionary<Type, IOrchestratedController> { [ride.GetType()] = ride, [video.GetType()] = video },
                new List<IOrchestratedPreparable> { video }, new Queue<IOrchestratedQueuedUpdatable>(),
                new List<IOrchestratedUpdatable> { ride }, new List<IOrchestratedEndable>(), new List<IDisposable> { ride, video },
                CancellationToken.None);

            // One stopwatch bounds both loops: preparation may use up to 5 s, and the ride runs
            // until 10 s measured from the same start.
            var clock = Stopwatch.StartNew();
            // Frames are pumped while preparation is pending, so a stalled preparation ends in the
            // assertion below instead of hanging.
            while (video.PreparationStatus == OrchestratedPreparationStatus.Preparing && clock.ElapsedMilliseconds < 5000)
                EngineLoop.RunFrame();
            Assert.Equal(OrchestratedPreparationStatus.Success, video.PreparationStatus);

            // The frame shown, read back as route distance through the app's sync, stays behind the
            // rider by no more than the camera's follow distance.
            var player = video.Video.VideoPlayer;
            var sync = video.VideoPlayerControl.VideoSyncSource;
            float shown = 0;
            Assert.True(ride.TryStartTraining());
            while (!rider.IsAtFinish && clock.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
                rig.Pedal(2000);
                orchestrator.Update();
                // The distance is read before the frame runs, so it is the position that frame
                // renders for.
                var before = rider.LapDistance;
                EngineLoop.RunFrame();
                shown = sync.GetDistanceForVideoFrame(player.CurrentFrame);
                // The shown position may lead the rider by up to 0.5 m or trail by up to 6.5 m.
                // For example, a rider at 12 m with a frame mapped to 7 m gives 5 and passes.
                Assert.InRange(before - shown, -0.5, 6.5);
            }

            Assert.True(rider.IsAtFinish);
            // At the 20 m finish, the last shown frame must map to at least 18 m.
            Assert.InRange(shown, 18, 20);
            Assert.True(player.Initialized);
        }
    }
}
