/*
 * Feeds the base class's update resolver from spectator events. Riders that the spectator
 * controller adds or removes are added to or removed from the resolver, and a change of followed
 * rider is stored as its id. The group ride leader id is worked out again at construction and
 * after every add or remove, by finding the leader's Firebase uid among the resolver's riders.
 * Each orchestrated update passes the followed id, the leader id and the AR rider keys to the
 * resolver. Dispose detaches the three event handlers.
 */
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class SpectatorUpdateResolverOrchestratedController : RidersUpdateResolverOrchestratedController, IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly SpectatorOrchestratedController spectatorController;
        private readonly TrainingScreenSettings settings;

        /// <summary>
        /// -1 means no rider; a null followed rider also maps to -1.
        /// </summary>
        private int followedRiderId = -1;
        private int groupRideLeaderId = -1;
        
        public SpectatorUpdateResolverOrchestratedController(SpectatorOrchestratedController spectatorController, TrainingScreenSettings settings, IFeatureFlagManager featureFlagManager) : base(settings, featureFlagManager)
        {
            this.settings = settings;
            this.spectatorController = spectatorController;
            spectatorController.RiderAdded += AddRider;
            spectatorController.RiderRemoved += RemoveRider;
            spectatorController.FollowedRiderChanged += SetFollowedRiderId;
            TryRefreshGroupRideLeaderId();
        }

        private void AddRider(IRouteRider rider)
        {
            UpdateResolver.AddRider(rider);
            TryRefreshGroupRideLeaderId();
        }

        private void RemoveRider(IRouteRider rider)
        {
            UpdateResolver.RemoveRider(rider.Id);
            TryRefreshGroupRideLeaderId();
        }

        private void TryRefreshGroupRideLeaderId()
        {
            // Only group-ride events have a leader; for other events the leader id stays -1.
            if (settings.EventData is not EventGroupRideDetail eventGroupRideDetail) return;
            var leaderFirebaseUid = eventGroupRideDetail.LeaderId;
            var leader = UpdateResolver.GetRiderWithFirebaseUid(leaderFirebaseUid);
            // If the leader is not among the riders yet, the id is -1. It is looked up again on
            // the next add, so a leader who joins later is found.
            groupRideLeaderId = leader?.Id ?? -1;
        }

        private void SetFollowedRiderId(IRouteRider rider)
        {
            followedRiderId = rider?.Id ?? -1;
        }
        
        public void OrchestratedUpdate()
        {
            // The AR rider keys come from the base class; when that map is null, null is passed.
            UpdateResolver.Update(followedRiderId, groupRideLeaderId, sceneRiderIds: arRiders?.Keys);
        }
        
        public void Dispose()
        {
            spectatorController.RiderAdded -= AddRider;
            spectatorController.RiderRemoved -= RemoveRider;
            spectatorController.FollowedRiderChanged -= SetFollowedRiderId;
        }
    }
}
