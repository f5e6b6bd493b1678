/*
 * Starts a video route ride the way the app does and checks that the route training screen opens
 * without logged errors. The UI rig loads the views of the loading screen and the route training
 * screen. A RideStart wires the start processor with a route manager that returns the test's
 * route, and a video player factory is layered on top of its IoC resolver. The test dispatches the
 * start command and then rides at 0 W until the loading screen is gone and the training screen is
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// A route ride as the app starts it: its command through the app's start processor, the loading
    /// screen, the route training screen (the views that ship with the UI part). The route comes as
    /// the route manager holds it after sign-in.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteRideTests : IDisposable
    {
        /// <summary>
        /// Only these two screens are loaded into the UI rig, each from the view file named after
        /// its type.
        /// </summary>
        private static readonly Type[] Screens = { typeof(TrainingLoadingScreen), typeof(RouteTrainingScreen) };

        private readonly UIRig ui = new UIRig(Screens
            .Select(t => (t, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", t.Name + ".uxml")))).ToArray());
        private readonly TrainingRig rig = new TrainingRig();
        /// <summary>
        /// Assigned inside the test, so Dispose checks it for null.
        /// </summary>
        private RideStart start;

        /// <summary>
        /// The RideStart is disposed first, then the devices and the UI, so its log handler is
        /// detached before the screens are torn down.
        /// </summary>
        public void Dispose()
        {
            start?.Dispose();
            rig.Dispose();
            ui.Dispose();
        }

        /// <summary>
        /// The route's video file is found under the test output's Data folder, not downloaded.
        /// </summary>
        [Fact]
        public void AVideoRouteWithSegmentsAndNoARDataOpensItsRide()
        {
            // 20 m of route along the six seconds of the seed video, one segment, no AR file.
            var route = new RouteDetail(
                new RouteDetailContractData
                {
                    Id = 8, Name = "Valley", DistanceMeters = 20, IsVideoRoute = true, Flags = new List<string>(),
                    VideoGenerations = new[] { new VideoGenerationContractData { Generation = 1, Videos = new List<VideoContractData> {
                        new VideoContractData { Url = Path.Combine(AppContext.BaseDirectory, "Data", "route-video.mp4"), Quality = 720, Fps = "29.97" } } } },
                    Segments = new[] { new RouteSegmentInfoContractData { Id = "s1", Name = "Sprint", StartPointDistanceMeters = 5, EndPointDistanceMeters = 15, DistanceMeters = 10 } },
                },
                new RouteGeometryVideoPointsData { Geometry = RideStart.Route(8, 20).Geometry.ToArray(),
                    VideoPoints = new[] { new RouteVideoPointData { Distance = 0, VideoTime = 0 }, new RouteVideoPointData { Distance = 20, VideoTime = 6 } } });
            // paid: true gives the rider a month of subscription. The route manager returns this
            // route whatever id it is asked for.
            start = new RideStart(rig, ui, Fake.Of<IRouteManager>(("GetRouteDetailAsync", _ => Task.FromResult(route))), paid: true);
            var services = IoC.GetInstance;
            // This resolver wraps RideStart's own, so it has to be set after RideStart is built.
            // Only the video player factory is added; every other type falls through.
            IoC.GetInstance = (type, key) => type == typeof(IVideoPlayerFactory) ? new VideoPlayerFactory(Fake.Of<IFeatureFlagManager>()) : services(type, key);

            // The ride is made for route 8, which is the id of the route returned above.
            start.Commands.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateRide(8)));

            // The result stays null while the loading screen is on the stack. Only once it is gone
            // does the route training screen count, so the test waits for the switch and not just
            // for the screen to appear.
            Assert.NotNull(start.Ride(0, () => ui.Stack.GetScreen<TrainingLoadingScreen>() == null ? ui.Stack.GetScreen<RouteTrainingScreen>() : null));
            // Every error or exception logged since RideStart was built fails the test.
            Assert.Empty(start.Errors);
        }
    }
}
