/*
 * Connects network rider events to a SpectatorOrchestratedController. Connected and removed riders
 * are passed straight to it. A ban message removes the matching network rider through a queued
 * action and then raises RiderBanned. On construction, a race whose event time is already past 10
 * asks the multiplayer data manager for finish results.
 */
using System.Linq;
using Sydenor.Backend.Network;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Analytics;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class SpectatorNetworkOrchestratedController : NetworkOrchestratedControllerBase, IOrchestratedController, IHandle<UserBannedMessage>
    {
        /// <summary>
        /// EventTime must be strictly greater than this, so an event time of 10 or less, or NaN,
        /// does not trigger the request.
        /// </summary>
        private const int MinimumEventTimeToRequestFinishResults = 10;
        
        public event System.Action<string, bool> RiderBanned;

        public EventFinish EventFinish { get; }

        private readonly SpectatorOrchestratedController spectatorController;
        private readonly IFeatureFlagManager featureFlagManager;

        public SpectatorNetworkOrchestratedController(TrainingScreenSettings settings
          , SpectatorOrchestratedController spectatorController, EventFinish eventFinish
          , NetworkControllerWatch networkController, IEventAggregator messenger
          , IAnalyticEventManager analyticEventManager, IFeatureFlagManager featureFlagManager)
            : base(settings, networkController, messenger, analyticEventManager)
        {
            this.spectatorController = spectatorController;
            this.featureFlagManager = featureFlagManager;
            EventFinish = eventFinish;
            
            // EventTime is NaN outside competitive mode, and comparing NaN with 10 is false, so no
            // request is made there.
            if (networkController.IsRace && spectatorController.EventTime > MinimumEventTimeToRequestFinishResults)
                networkController.MultiplayerClientDataManager.RequestFinishEventFinishResults();
        }

        protected override void NetworkController_OnRiderConnected(NetRider rider)
            => spectatorController.AddNetRider(rider);

        protected override void NetworkController_OnRiderRemoved(NetRider rider)
            => spectatorController.RemoveNetRider(rider);
        
        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            // A null message or an empty uid is ignored.
            if (string.IsNullOrEmpty(message?.FirebaseUid))
                return;

            if (featureFlagManager.GetBool(FeatureFlag.DisableAnticheatSupport))
                return;
            
            // The cast to NetRider makes a non-network rider with the same uid, such as the
            // virtual leader, come back as null, so it is never removed here.
            var rider = spectatorController.Riders.Values.FirstOrDefault(r => r.FirebaseUid == message.FirebaseUid) as NetRider;
            if(rider == null)
                return;

            // The removal and the event are queued onto the base class's mainThreadActions instead
            // of running inside this handler.
            mainThreadActions.Enqueue(() =>
            {
                NetworkController_OnRiderRemoved(rider);

                // SafeInvoke is given the banned user's name and false for each RiderBanned
                // handler.
                ExceptionUtils.SafeInvoke(RiderBanned, handler => handler(message.UserName, false));
            });
        }
    }
}
