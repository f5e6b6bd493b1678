/*
 * Links the test-rider logic to a route training. The training is cast to RouteTraining, which
 * supplies the main rider, route, route max speed and the main rider's bike model, and which also
 * receives added and removed test riders.
 */
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;
using Sydenor.Backend.Route.PerformanceTest;

namespace Sydenor.UI.Training.TestRiders
{
    public class RouteTestRidersController : BaseTestRidersController
    {
        public RouteTestRidersController(ITraining training, UserSettingsDataLocal userSettings) : base(training, userSettings)
        {
        }

        /// <summary>
        /// Null when the training is not a RouteTraining. The base class then sees no route and
        /// creates no riders.
        /// </summary>
        protected RouteTraining Training => training as RouteTraining;

        protected override BaseRouteRider MainRider => Training?.MainRider;

        /// <summary>
        /// Test riders ride the main rider's bike model when there is one, and the default road
        /// model otherwise.
        /// </summary>
        protected override BikePhysicalModelProperties BikeModel => Training?.MainRider?.BikePhysicalModel ?? base.BikeModel;

        protected override Trajectory Route => Training?.Route;

        protected override Backend.Training.Route.IRouteMaxSpeed RouteMaxSpeed => Training?.MainRider?.RouteMaxSpeed;

        protected override void AddRider(TestRider rider)
        {
            Training.AddTestRider(rider);
        }

        protected override void RemoveRider(int riderId)
        {
            Training.RemoveTestRider(riderId);
        }
    }
}
