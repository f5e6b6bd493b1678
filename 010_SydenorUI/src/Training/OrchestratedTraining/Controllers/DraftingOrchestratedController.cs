/*
 * Runs drafting for the main rider. The constructor creates a DraftingController from the main
 * rider's id and physical model and attaches it to the rider when the rider is a BaseRouteRider.
 * Each OrchestratedUpdate feeds it the route slope at the rider's current distance, the rider's
 * speed and the AR controller.
 */
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Training.AR;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class DraftingOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly TrainingARController arController;
        private readonly DraftingController draftingController;

        private readonly IOrchestratedTraining training;
        private readonly RouteTraining routeTraining;

        public DraftingOrchestratedController(
            IOrchestratedTraining training,
            TrainingARController arController)
        {
            this.training = training;
            this.arController = arController;

            draftingController = new DraftingController(training.MainRider.Id, training.MainRider.PhysicalModel);

            if (training.MainRider is BaseRouteRider mainRouteRider)
            {
                mainRouteRider.SetDraftingController(draftingController);
            }

            // Kept only for route trainings, whose segment riders are excluded from drafting.
            if (training is RouteTraining routeTraining)
            {
                this.routeTraining = routeTraining;
            }
        }

        public void OrchestratedUpdate()
        {
            if (routeTraining != null)
            {
                // The excluded set is rebuilt from scratch on every update, so riders that have
                // left SegmentRiders stop being excluded.
                draftingController.ExcludedRiderIds.Clear();
                foreach (var segmentRider in routeTraining.SegmentRiders.Values)
                {
                    draftingController.ExcludedRiderIds.Add(segmentRider.Id);
                }
            }

            draftingController.Update(training.MainRider.Route.GetSlope(training.MainRider.RouteDistance), training.MainRider.Speed, arController);
        }
    }
}
