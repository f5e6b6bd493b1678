/*
 * Adapts a braking controller to the orchestrated training setup: it builds the controller from
 * the route's trajectory curvatures and the video's sync source, then answers route max-speed
 * queries by forwarding them to it unchanged.
 */
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Route;
using Sydenor.UI.Sys.Video;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public class BrakingOrchestratedController : IOrchestratedController, IRouteMaxSpeed
    {
        public BrakingController BrakingController { get; }

        public BrakingOrchestratedController(RouteVideo video, Backend.Training.Settings.TrainingScreenSettings settings)
        {
            BrakingController = new BrakingController(settings.ArRoute.TrajectoryCurvatures, video.VideoPlayerControl.VideoSyncSource);
        }

        public double GetMaxSpeedAtDistance(double distance) => BrakingController.GetMaxSpeedAtDistance(distance);
    }
}
