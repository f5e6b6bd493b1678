/*
 * Keeps the inherited UpdateResolver's rider list in step with the training and runs its update on
 * every orchestrated tick. Riders join and leave through the training's RiderAdded and
 * RiderRemoved events, which Dispose detaches. Each update passes the main rider, the group-ride
 * leader, whether route-segment riders are hidden, and the keys of arRiders.
 */
using System;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Training.RouteSegments;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class TrainingUpdateResolverOrchestratedController : RidersUpdateResolverOrchestratedController,
        IOrchestratedController, IOrchestratedUpdatable, IDisposable
    {
        private readonly IOrchestratedTraining training;
        private readonly GroupRideTraining groupRideTraining;

        private RouteSegmentsController routeSegmentsController;


        public TrainingUpdateResolverOrchestratedController(IOrchestratedTraining training,
            TrainingScreenSettings settings, IFeatureFlagManager featureFlagManager)
            : base(settings, featureFlagManager)
        {
            this.training = training;
            // Null unless the training is a GroupRideTraining.
            groupRideTraining = training as GroupRideTraining;

            // The events are hooked first, then the riders already in the training are copied in,
            // so a training that already has riders still fills the resolver.
            training.RiderAdded += UpdateResolver.AddRider;
            training.RiderRemoved += UpdateResolver.RemoveRider;
            foreach (var trainingRider in training.AllRiders)
            {
                UpdateResolver.AddRider(trainingRider);
            }
        }


        public void AddRouteSegmentsController(RouteSegmentsController routeSegmentsController)
        {
            this.routeSegmentsController = routeSegmentsController;
        }


        public void OrchestratedUpdate()
        {
            // The leader id is -1 outside group rides or when there is no leader. The third
            // argument is true only when a segments controller is set and reports
            // CanShowRouteSegmentRiders as false.
            UpdateResolver.Update(training.MainRider.Id, groupRideTraining?.Leader?.Id ?? -1,
                routeSegmentsController?.CanShowRouteSegmentRiders == false, arRiders?.Keys);
        }

        public void Dispose()
        {
            training.RiderAdded -= UpdateResolver.AddRider;
            training.RiderRemoved -= UpdateResolver.RemoveRider;
        }
    }
}
