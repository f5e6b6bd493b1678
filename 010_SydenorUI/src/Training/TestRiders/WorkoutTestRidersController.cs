/*
 * Links the test-rider logic to a workout training. The training is cast to WorkoutTraining, which
 * supplies the main rider, route and route max speed, and which also receives added and removed
 * test riders. No bike model is overridden, so the riders use the base default.
 */
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Physics;
using PeldaRia.GeoMaths;

namespace Sydenor.UI.Training.TestRiders
{
    public class WorkoutTestRidersController : BaseTestRidersController
    {
        public WorkoutTestRidersController(ITraining training, UserSettingsDataLocal userSettings) : base(training, userSettings)
        {
        }

        /// <summary>
        /// Null when the training is not a WorkoutTraining. The base class then sees no route and
        /// creates no riders.
        /// </summary>
        WorkoutTraining Training => training as WorkoutTraining;

        protected override BaseRouteRider MainRider => Training?.MainRider;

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
