/*
 * Wraps a pace partner riders controller and a pace partner manager for one route training so the
 * orchestrator can drive them. Each orchestrated update is forwarded to the riders controller's
 * Update, and Dispose is forwarded to its Dispose. The manager is created for the training's route
 * and is only exposed, not driven here.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Training.PacePartnerRiders;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class PacePartnerRidersOrchestratedController : IOrchestratedController, IOrchestratedUpdatable, IDisposable
    {
        private readonly PacePartnerRidersController pacePartnerRidersController;
        /// <summary>
        /// Editing is allowed only while at least one pace partner exists, so a count of zero turns
        /// editing off.
        /// </summary>
        public bool IsPacePartnerEditAllowed => 0 < pacePartnerRidersController.PacePartnerCount;
        public PacePartnerManager PacePartnerManager { get; }

        public PacePartnerRidersOrchestratedController(RouteTraining routeTraining, TrainingScreenSettings settings)
        {
            pacePartnerRidersController = new PacePartnerRidersController(routeTraining, settings);
            PacePartnerManager = new PacePartnerManager(routeTraining.RouteId, true);
        }

        public void OrchestratedUpdate()
        {
            pacePartnerRidersController.Update();
        }

        public void Dispose()
        {
            pacePartnerRidersController.Dispose();
        }
    }
}
