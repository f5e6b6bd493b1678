/*
 * On each orchestrated tick, passes the current local user settings to the injected test riders
 * controller.
 */
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.User;
using Sydenor.UI.Training.TestRiders;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteTestRidersOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly IUserSettingsManager userSettingsManager;
        private readonly BaseTestRidersController testRidersController;
        
        public RouteTestRidersOrchestratedController(
            BaseTestRidersController testRidersController,
            IUserSettingsManager userSettingsManager)
        {
            this.userSettingsManager = userSettingsManager;
            this.testRidersController = testRidersController;
        }

        public void OrchestratedUpdate()
        {
            // Settings are fetched on every call rather than cached, so a changed setting takes
            // effect on the next tick.
            testRidersController.Update(userSettingsManager.GetLocalSettings());
        }
    }
}
