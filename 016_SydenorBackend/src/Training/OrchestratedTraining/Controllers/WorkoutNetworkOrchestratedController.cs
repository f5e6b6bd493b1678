/*
 * Passes each network rider that connects or is removed straight to the orchestrated training's
 * AddNetRider or RemoveNetRider. The two overrides fill the hooks that
 * NetworkOrchestratedControllerBase declares.
 */
using Caliburn.Micro;
using Sydenor.Backend.Network;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using PeldaRia.Analytics;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class WorkoutNetworkOrchestratedController : NetworkOrchestratedControllerBase, IOrchestratedController
    {
        /// <summary>
        /// Receives every rider change unfiltered; any duplicate checks are left to the training.
        /// </summary>
        private readonly IOrchestratedTraining training;

        public WorkoutNetworkOrchestratedController(IOrchestratedTraining training,
            TrainingScreenSettings settings, NetworkControllerWatch networkController, IEventAggregator messenger,
            IAnalyticEventManager analyticEventManager)
            : base(settings, networkController, messenger, analyticEventManager)
        {
            this.training = training;
        }

        protected override void NetworkController_OnRiderConnected(NetRider rider)
            => training.AddNetRider(rider);

        protected override void NetworkController_OnRiderRemoved(NetRider rider)
            => training.RemoveNetRider(rider);
    }
}
