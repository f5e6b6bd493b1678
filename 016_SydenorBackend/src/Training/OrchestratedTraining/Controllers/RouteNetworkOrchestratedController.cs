/*
 * Network side of a route training, for a race, a group ride or a plain route. It adds and removes
 * net riders in the training and keeps the event start countdown aligned with server time. It also
 * ends the training once the server confirms finish status, warns about sustained high latency,
 * and applies bans. Each OrchestratedUpdate refreshes time sync ahead of a competitive start,
 * checks latency, and checks finish confirmation before the base update drains queued actions.
 * RiderBanned is queued, so it fires during that drain. For ride network controllers,
 * RealityLevelChanged is forwarded to SendRidersInfo until Dispose.
 */
using System;
using Caliburn.Micro;
using MPCommon.Messages;
using MPCommon.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Network;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Analytics;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class RouteNetworkOrchestratedController : NetworkOrchestratedControllerBase, IOrchestratedController,
        IOrchestratedUpdatable, IDisposable,
        IHandle<TimeToEventStartUpdatedMessage>,
        IHandle<UserBannedMessage>
    {
        /// <summary>
        /// Null whenever the training is not a GroupRideTraining.
        /// </summary>
        private GroupRideTraining GroupRideTraining => trainingController.Training as GroupRideTraining;

        public event Action<string, bool> RiderBanned;
        public event Action LatencyWarningReached;
        /// <summary>
        /// Compared against ClientLatency on each latency check.
        /// </summary>
        private const int MaxClientLatency = 600;
        /// <summary>
        /// Number of consecutive over-limit checks that must be exceeded, so the warning fires on
        /// the eleventh.
        /// </summary>
        private const int LatencyWarningDisplayInterval = 10;

        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly TrainingEndOrchestratedController trainingEndController;
        private readonly IServerDateTimeProvider serverTimeSync;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly RouteTraining routeTraining;
        private readonly EventDetail eventData;
        /// <summary>
        /// Server countdown and the server time it was stamped at. Both are set together by
        /// TimeToEventStartUpdatedMessage.
        /// </summary>
        private int? serverMillisecondsToStart;
        private DateTime? serverMillisecondsToStartUpdateTimestamp;
        /// <summary>
        /// DateTime ticks of the last latency check.
        /// </summary>
        private long lastLatencyCheckTimestamp;
        private int latencyOverMaximumCounter;

        /// <summary>
        /// True only in Magnet mode when the main rider is not the leader and the training is a
        /// group ride. A null GroupRide makes the first test false, which guards the LeaderId
        /// access.
        /// </summary>
        private bool UseMagnetMode => settings.GroupRide?.Mode == GroupRideMode.Magnet && !settings.GroupRide.LeaderId.Equals(trainingController.Training?.MainRider?.FirebaseUid)
                                                                                       && GroupRideTraining != null;

        private static readonly TimeSpan SyncTimeRefreshTrigger = TimeSpan.FromMinutes(10);
        /// <summary>
        /// NaN from MillisecondsToStart carries through.
        /// </summary>
        public double SecondsToStart => MillisecondsToStart / 1000;

        /// <summary>
        /// The server countdown minus server time elapsed since its stamp is preferred. For
        /// example, 120000 ms stamped 30 s ago gives 90000. Otherwise the result is event start
        /// minus server now, or NaN with no event data.
        /// </summary>
        private double MillisecondsToStart
        {
            get
            {
                if (serverMillisecondsToStart.HasValue && serverMillisecondsToStartUpdateTimestamp.HasValue)
                {
                    var timeSinceServerMilliseconds = (serverTimeSync.ServerTimeUtc - serverMillisecondsToStartUpdateTimestamp.Value).TotalMilliseconds;
                    return serverMillisecondsToStart.Value - timeSinceServerMilliseconds;
                }

                if (eventData == null)
                    return double.NaN;

                return (eventData.StartTimeUtc - serverTimeSync.ServerTimeUtc).TotalMilliseconds;
            }
        }

        public RouteNetworkOrchestratedController(RouteTrainingOrchestratedController trainingController,
            TrainingEndOrchestratedController trainingEndController,
            TrainingScreenSettings settings,
            NetworkControllerWatch networkController,
            IEventAggregator messenger,
            IAnalyticEventManager analyticEventManager,
            IServerDateTimeProvider serverTimeSync,
            IFeatureFlagManager featureFlagManager)
            : base(settings, networkController, messenger, analyticEventManager)
        {
            this.trainingController = trainingController;
            this.trainingEndController = trainingEndController;
            this.serverTimeSync = serverTimeSync;
            this.featureFlagManager = featureFlagManager;
            routeTraining = trainingController.RouteTraining;

            // A race uses EventData and a group ride uses GroupRide as its event detail; other
            // types keep null.
            if (settings.IsRace())
                eventData = settings.EventData;
            else if (settings.IsGroupRide())
                eventData = settings.GroupRide;

            if (networkController is NetworkControllerRide rideNetworkController)
                trainingController.RealityLevelChanged += rideNetworkController.SendRidersInfo;
        }

        protected override void NetworkController_ConnectionStateChanged(ConnectionStateChangeEventArgs state)
        {
            if (state.ConnectionState == ConnectionStateType.Disconnected &&
                state.DisconnectedReason == DisconnectedReasonType.ServerRefusedInvalidClientTime)
            {
                // A disconnect for an invalid client time (clock skew) forces a fresh server time sync before the base handler
                // queues Disconnected.
                serverTimeSync.StartServerTimeSynchronization(true, default);
            }

            // Connecting is skipped, so the group training hears only connected true or false.
            if (state.ConnectionState != ConnectionStateType.Connecting)
                GroupRideTraining?.NotifyMultiplayerConnectionChanged(state.ConnectionState == ConnectionStateType.Connected);

            base.NetworkController_ConnectionStateChanged(state);
        }

        protected override void NetworkController_OnRiderConnected(NetRider rider)
        {
            trainingController.Training.AddNetRider(rider);
        }

        protected override void NetworkController_OnRiderRemoved(NetRider rider)
        {
            // A leader leaving with Finished status marks the leader as finished so magnet riders
            // can finish too.
            if (UseMagnetMode && GroupRideTraining.IsLeader(rider) && rider.Status == RiderStatus.Finished)
                GroupRideTraining.LeaderFinished = true;

            trainingController.Training.RemoveNetRider(rider);
        }

        /// <summary>
        /// Sync, latency and finish checks run before the base drains queued actions.
        /// </summary>
        public override void OrchestratedUpdate()
        {
            UpdateOnlineRaceTimeSync();
            CheckNetworkLatency();
            UpdateFinishedStatusConfirmed();

            base.OrchestratedUpdate();
        }

        private void UpdateOnlineRaceTimeSync()
        {
            // A NaN countdown fails the 60-second test, so no sync is started without one. A sync
            // starts only when the current one expires within ten minutes.
            if (settings.IsCompetitiveMode() && trainingController.Training.IsPrepared && SecondsToStart > 60 &&
                serverTimeSync.ServerTimeSynchronizationExpiresIn < SyncTimeRefreshTrigger)
            {
                serverTimeSync.StartServerTimeSynchronization(false, default);
            }
        }

        private void UpdateFinishedStatusConfirmed()
        {
            if (trainingController.State != OrchestratedTrainingState.Training)
                return;

            // Continue with finish when controller is in training state and has received confirmation from server or timeout passed.
            if (IsRaceFinishedStatusConfirmed() || IsGroupFinishedStatusConfirmed())
                trainingEndController.FinishTraining();
        }

        /// <summary>
        /// Race: finish status confirmed by the server.
        /// </summary>
        private bool IsRaceFinishedStatusConfirmed()
        {
            return settings.IsRace() && networkController.MultiplayerClientDataManager.IsFinishStatusConfirmed;
        }

        /// <summary>
        /// True while the main rider is at the finish but the server has not yet confirmed.
        /// </summary>
        public bool IsRaceFinishedStatusNotConfirmed()
        {
            return settings.IsRace() && trainingController.Training.MainRider.IsAtFinish && !networkController.MultiplayerClientDataManager.IsFinishStatusConfirmed;
        }

        /// <summary>
        /// Group ride: finish status confirmed, or a finish packet was sent and more than 4 seconds
        /// have passed. For example, 4.5 s returns true and 3 s returns false. MinValue means no
        /// packet was sent.
        /// </summary>
        private bool IsGroupFinishedStatusConfirmed()
        {
            if (settings.IsGroupRide())
            {
                if (networkController is NetworkControllerGroupRide groupRideController)
                {
                    if (!groupRideController.MultiplayerClientDataManager.IsFinishStatusConfirmed)
                    {
                        if (groupRideController.MultiplayerClientDataManager.FinishPacketTimeStamp != TimeSpan.MinValue)
                            return groupRideController.TimeSinceFinishPacketSend(Clock.Now).TotalSeconds > 4;

                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only competitive mode with data received from the network allows the event to start.
        /// </summary>
        public bool CanStartEventTraining()
        {
            return settings.IsCompetitiveMode() && networkController.DataReceived;
        }

        private void CheckNetworkLatency()
        {
            // 10,000,000 ticks of 100 ns is one second, so latency is checked at most once a
            // second.
            if (DateTime.UtcNow.Ticks - lastLatencyCheckTimestamp < 10000000)
                return;

            lastLatencyCheckTimestamp = DateTime.UtcNow.Ticks;
            // Any check under the limit resets the count, so only about eleven consecutive seconds
            // over it raise the warning, and the count then restarts.
            if (networkController.ClientLatency > MaxClientLatency)
            {
                latencyOverMaximumCounter++;
                if (latencyOverMaximumCounter > LatencyWarningDisplayInterval)
                {
                    LatencyWarningReached.SafeInvoke(handler => handler.Invoke());
                    latencyOverMaximumCounter = 0;
                }
            }
            else
            {
                latencyOverMaximumCounter = 0;
            }
        }

        public override void Dispose()
        {
            // Unhooked before base.Dispose disposes the network controller.
            if (networkController is NetworkControllerRide rideNetworkController)
                trainingController.RealityLevelChanged -= rideNetworkController.SendRidersInfo;

            LatencyWarningReached = null;
            RiderBanned = null;

            base.Dispose();
        }

        /// <summary>
        /// Countdown updates are taken only for an event training that is not running yet. Once it
        /// runs, the stored countdown stays frozen.
        /// </summary>
        void IHandle<TimeToEventStartUpdatedMessage>.Handle(TimeToEventStartUpdatedMessage message)
        {
            if (message == null)
                return;

            if (routeTraining is EventTraining et && routeTraining is not { IsRunning : true })
            {
                serverMillisecondsToStart = message.MillisecondsToStart;
                serverMillisecondsToStartUpdateTimestamp = message.ServerMillisecondsToStartUpdateTimestamp;
                et.LocalTimeCorrection = message.CorrectionToStartSeconds;
            }
        }

        /// <summary>
        /// An empty uid, or the anticheat feature flag, makes the ban a no-op. Banning another
        /// rider removes only that rider. Banning the main rider removes all net riders and marks
        /// the training banned.
        /// </summary>
        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            var userId = message?.FirebaseUid;

            if (string.IsNullOrEmpty(userId))
                return;

            if (featureFlagManager.GetBool(FeatureFlag.DisableAnticheatSupport))
                return;

            if (!message.IsMainRider)
            {
                routeTraining.RemoveNetRider(userId);
            }
            else
            {
                routeTraining.RemoveAllNetRiders();
                routeTraining.IsBanned = true;
            }

            mainThreadActions.Enqueue(() => RiderBanned.SafeInvoke(
                    handler => handler.Invoke(message.UserName, message.IsMainRider)));
        }
    }
}
