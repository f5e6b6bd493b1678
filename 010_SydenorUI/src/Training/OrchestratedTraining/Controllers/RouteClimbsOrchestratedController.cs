/*
 * Creates a route climbs controller from the route training, the climbs part of the screen
 * settings, the messenger and the route manager, and exposes it. The orchestrator's per-frame
 * update call is forwarded to the controller's Update. Nothing else is driven here, and the class
 * implements no disposal.
 */
using Caliburn.Micro;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Training.Climbs;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteClimbsOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        public RouteClimbsController RouteClimbsController { get; }

        public RouteClimbsOrchestratedController(
            RouteTraining training,
            TrainingScreenSettings settings,
            IEventAggregator messenger,
            IRouteManager routeManager)
        {
            RouteClimbsController = new RouteClimbsController(training,
                settings.Climbs,
                messenger,
                routeManager);
        }

        public void OrchestratedUpdate()
        {
            RouteClimbsController.Update();
        }
    }
}
