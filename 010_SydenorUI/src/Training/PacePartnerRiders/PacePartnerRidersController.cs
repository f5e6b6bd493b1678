/*
 * Keeps the pace partner riders in a route training in step with the user's settings and with the
 * main rider. The constructor creates riders from the training screen settings, hooks the main
 * rider's teleport event and training state changes, and publishes the rider list to the SignalR
 * app state. When a remote settings message arrives, OnPacePartnersChanged reconciles the list by
 * removing, adjusting and adding riders, then reassigns formation slots and republishes. Update
 * marks clustered riders and stops riders that should wait for a nearly stationary main rider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;

namespace Sydenor.UI.Training.PacePartnerRiders
{
    public sealed class PacePartnerRidersController : EventAggregatorSubscriber, IHandle<UserSettingsRemoteChangedMessage>
    {
        private const int MinimumMainRiderSpeedBeforeRiderStops = 1; // km/h
        private const double PacePartnerClusterDistance = 8; // meters

        /// <summary>
        /// The order of this list decides formation slots in RecalculateTargetDistanceOffsets;
        /// every entry is also registered with Training.
        /// </summary>
        private readonly List<PacePartnerRider> riders = new();
        private readonly IAssetInstanceManager assetInstanceManager;

        private readonly IUserProfile user;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;

        public int PacePartnerCount => riders.Count;


        public PacePartnerRidersController(BaseRouteTraining<Backend.Training.Riders.RouteRider> training,
            TrainingScreenSettings trainingSettings)
        {
            Training = training;
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            var profileProvider = IoC.Get<IUserProfileManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();

            Training.MainRider.RouteDistanceModifiedAction += OnMainRiderTeleported;
            Training.StateChanged += OnTrainingStateChanged;

            user = profileProvider.GetUser();

            // Riders are added before the first SetPacePartners call, so it already includes them;
            // a definition that fails to create a rider is logged and skipped.
            trainingSettings.PacePartners?.ForEach(ppDefinition => { AddPacePartnerRider(ppDefinition); });
            signalRAppStateProvider.SetPacePartners(riders);
        }

        /// <summary>
        /// Ids found in neither array are removed, existing regular partners get their new power,
        /// and ids not yet present in either array are added. A null array counts as empty, but
        /// when both are null the call is ignored.
        /// </summary>
        private void OnPacePartnersChanged(
            (int Id, float Wkg)[] newPacePartners,
            int[] newAdaptivePacePartners
        )
        {
            if (newPacePartners == null && newAdaptivePacePartners == null)
                return;

            var uniquePpIds = new HashSet<int>(
                (newPacePartners ?? Array.Empty<(int Id, float Wkg)>()).Select(pp => pp.Id)
            );
            uniquePpIds.UnionWith(newAdaptivePacePartners ?? Array.Empty<int>());

            var hasRemovedRideTogetherRider = false;

            // Remove riders no longer in the new pace partners
            for (var i = PacePartnerCount - 1; i >= 0; i--)
            {
                // Iterating backwards keeps indices valid while RemoveAt shifts later items down.
                // A rider whose id moved between the regular and adaptive arrays is kept rather
                // than recreated.
                if (!uniquePpIds.Contains(riders[i].PacePartnerId))
                {
                    var removedRider = riders[i];
                    if (removedRider.IsRideTogether)
                        hasRemovedRideTogetherRider = true;
                    riders.RemoveAt(i);
                    Training.RemovePacePartnerRider(removedRider.Id);
                }
            }

            // Add new riders and update existing ones
            var existingPpIds =
                new HashSet<int>(riders.Select(r => r.PacePartnerId));

            var newPacePartnersSafe = newPacePartners ?? Array.Empty<(int Id, float Wkg)>();
            foreach (var pp in newPacePartnersSafe)
            {
                // Regular partners already present only have their power adjusted, so changing a
                // Wkg does not recreate the rider.
                if (existingPpIds.Contains(pp.Id))
                {
                    foreach (var rider in riders.Where(r => r.PacePartnerId == pp.Id))
                        rider.AdjustPower(pp.Wkg);
                }
                else
                {
                    AddPacePartner(pp.Id, pp.Wkg);
                    // Recording the id stops the adaptive loop below from adding a second rider
                    // for an id that appears in both arrays.
                    existingPpIds.Add(pp.Id);
                }
            }

            foreach (var id in newAdaptivePacePartners ?? Array.Empty<int>())
            {
                // HashSet.Add returns false for ids already present, so only new adaptive ids
                // create riders, with NaN power meaning the FTP-based value. Adding a
                // ride-together rider also sets the flag, which triggers the formation teleport
                // below.
                if (existingPpIds.Add(id))
                {
                    var newRiderIsRideTogether = AddPacePartner(id);
                    if (newRiderIsRideTogether)
                        hasRemovedRideTogetherRider = true;
                }
            }

            // Recalculate target distance offsets of all remaining riders after removals/additions
            RecalculateTargetDistanceOffsets();

            if (hasRemovedRideTogetherRider)
                TeleportRideTogetherRidersToFormation();

            signalRAppStateProvider.SetPacePartners(riders);
        }

        /// <summary>
        /// Assigns slots by list order, counting ride-together and pacing riders separately.
        /// Ride-together rider k gets offset (k/2+1)*2 and lane k%2, so indices 0 and 1 share
        /// offset 2 and indices 2 and 3 share offset 4; pacing rider k gets (k/2)*2, so indices 0
        /// and 1 share offset 0.
        /// </summary>
        private void RecalculateTargetDistanceOffsets()
        {
            var rideTogetherIndex = 0;
            var pacingIndex = 0;

            foreach (var rider in riders)
            {
                if (rider.IsRideTogether)
                {
                    // Ride-together riders: two per row, alternating lanes, starting one row ahead
                    rider.UpdateTargetDistanceOffset((rideTogetherIndex / 2 + 1) * 2);
                    rider.FormationLaneIndex = rideTogetherIndex % 2;
                    rideTogetherIndex++;
                }
                else
                {
                    // Pacing riders: two per row, alternating lanes
                    rider.UpdateTargetDistanceOffset((pacingIndex / 2) * 2);
                    rider.FormationLaneIndex = pacingIndex % 2;
                    pacingIndex++;
                }
            }
        }

        /// <summary>
        /// Adds a pace partner rider by ID with FTP-based WKG.
        /// </summary>
        /// <param name="id">Pace partner ID</param>
        /// <param name="wkg">Watts per kg. NaN for FTP-based.</param>
        private bool AddPacePartner(int id, float wkg = float.NaN)
        {
            var ppData = new PacePartnerRiderDefinition(id, user.Ftp, user.Weight, wkg);
            // A failed creation returns null, which yields false.
            return AddPacePartnerRider(ppData)?.IsRideTogether ?? false;
        }

        #region Training Events

        private BaseRouteTraining<Backend.Training.Riders.RouteRider> Training { get; }

        private Backend.Training.Riders.RouteRider MainRider => Training.MainRider;

        #endregion

        #region Interface

        public void Update()
        {
            UpdatePacePartnerRiders();
        }

        #endregion

        #region Private logic

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// ppCount is the number of riders of the same kind present before this one is added. The
        /// new rider is registered with Training and the list, then placed at the main rider's
        /// distance and speed. Any exception is logged and null is returned, so one bad definition
        /// does not stop the rest.
        /// </summary>
        private PacePartnerRider AddPacePartnerRider(
            PacePartnerRiderDefinition ppData)
        {
            try
            {
                // Count existing pace partners of the same kind (adaptive or regular)
                var ppCount = ppData.Adaptive ? CountRideTogetherRiders() : CountPacingRiders();

                var rider = PacePartnerRidersFactory.CreateRider(
                    ppData,
                    MainRider,
                    assetInstanceManager,
                    ppCount // Pass PP count
                );
                Training.AddPacePartnerRider(rider);
                riders.Add(rider);

                rider.TeleportTo(MainRider.RouteDistance, MainRider.Speed);
                return rider;
            }
            catch (Exception e)
            {
                Log.Warn(e, $"Failed to create pace partner rider [ID: {ppData.Id}]");
                return null;
            }
        }

        private int CountRideTogetherRiders() => riders.Count(rider => rider.IsRideTogether);

        private int CountPacingRiders() => riders.Count(rider => !rider.IsRideTogether);

        /// <summary>
        /// Moves every partner to the main rider's new route distance so the group stays together.
        /// </summary>
        private void OnMainRiderTeleported(RouteDistanceModifiedData teleport)
        {
            foreach (var rider in riders)
                rider.TeleportTo(teleport.NewDistance, MainRider.Speed);
        }

        /// <summary>
        /// Runs on each state change; once the training is running and has recorded at least one
        /// pause, for example on resuming, all riders are regrouped at the main rider.
        /// </summary>
        private void OnTrainingStateChanged(ITraining training)
        {
            if (training.IsRunning && training.Pauses.Count > 0)
                TeleportAllRidersToFormation();
        }

        private void TeleportAllRidersToFormation()
        {
            foreach (var rider in riders)
                rider.TeleportTo(MainRider.RouteDistance, MainRider.Speed);
        }

        private void TeleportRideTogetherRidersToFormation()
        {
            foreach (var rider in riders)
                if (rider.IsRideTogether)
                    rider.TeleportTo(MainRider.RouteDistance, MainRider.Speed);
        }

        /// <summary>
        /// Skipped with no riders or while training is not running. A rider waits when the main
        /// rider is below the minimum speed and that rider's time gap to the main rider's distance
        /// is positive.
        /// </summary>
        private void UpdatePacePartnerRiders()
        {
            if (riders.Count == 0)
                return;
            if (!Training.IsRunning)
                return;

            UpdatePacePartnerClusters();

            foreach (var rider in riders)
            {
                var shouldWait = MainRider.Speed < MinimumMainRiderSpeedBeforeRiderStops &&
                                 rider.GetTimeGapTo(MainRider.RouteDistance) > 0;

                UpdatePacePartner(rider, shouldWait);
            }
        }

        /// <summary>
        /// Flags each rider that has any other rider within PacePartnerClusterDistance of route
        /// distance: riders at 100, 105 and 120 mark the first two but not the third. The pairwise
        /// scan stops early for a rider once a neighbour is found.
        /// </summary>
        private void UpdatePacePartnerClusters()
        {
            for (var i = 0; i < PacePartnerCount; i++)
            {
                var inCluster = false;
                for (var j = 0; j < PacePartnerCount && !inCluster; j++)
                {
                    if (i == j)
                        continue;
                    inCluster = Math.Abs(riders[j].RouteDistance - riders[i].RouteDistance) <= PacePartnerClusterDistance;
                }

                riders[i].InPacePartnerCluster = inCluster;
            }
        }

        private void UpdatePacePartner(
            PacePartnerRider rider,
            bool shouldWait)
        {
            // Reality level is copied on every update, even before training time reaches 5, while
            // stopping is still suppressed.
            rider.RealityLevel = MainRider.RealityLevel;

            if (Training.GetTrainingTime() < 5)
                return;

            if (shouldWait)
                rider.Stop();
        }

        /// <summary>
        /// Unhooks the handlers attached in the constructor so the training no longer calls into
        /// this controller.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            if (Training?.MainRider != null)
                Training.MainRider.RouteDistanceModifiedAction -= OnMainRiderTeleported;
            Training.StateChanged -= OnTrainingStateChanged;
            base.DoDisposeManaged();
        }

        #endregion

        #region IHandle implementation

        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            if (message?.Data == null)
                return;

            OnPacePartnersChanged(message.Data.PacePartners, message.Data.AdaptivePacePartners);
        }

        #endregion
    }
}
