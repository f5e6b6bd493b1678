/*
 * Wraps a tutorial riders controller built for the given route training and drives it from the
 * orchestrated update loop. Each orchestrated update calls the controller's Update exactly once,
 * with no other work.
 */
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Training.TutorialRiders;


namespace Sydenor.UI.Training.OrchestratedTraining
{
    /// <summary>
    /// The <see cref="TutorialRidersOrchestratedController"/> class act as an orchestrator for <see cref="TutorialRidersController"/>
    /// </summary>
    public class TutorialRidersOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        public TutorialRidersController TutorialRidersController { get; }

        public TutorialRidersOrchestratedController(RouteTraining routeTraining)
        {
            TutorialRidersController = new TutorialRidersController(routeTraining);
        }

        public void OrchestratedUpdate()
        {
            TutorialRidersController.Update();
        }
    }
}
