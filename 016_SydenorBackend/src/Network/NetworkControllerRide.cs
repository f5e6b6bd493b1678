/*
 * Drives multiplayer for a rider on a route: it joins the route's room with a Ride-type client
 * data manager built around the route training. It reuses the watch controller's connect, poll and
 * reconnect cycle, and blocks client start once the training is finished. Two event-aggregator
 * messages feed in. Local settings changes apply the hide-riders flag to the data manager, except
 * in group rides. A career level change of the main rider resends riders info while connected.
 */
using System;
using Caliburn.Micro;
using MPCommon.Loggers;
using MPCommon.Messages;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerRide : NetworkControllerWatch
        , IHandle<CareerLevelChangedMessage>
        , IHandle<UserSettingsLocalChangedMessage>
    {
        private readonly RouteTraining routeTraining;

        public NetworkControllerRide(RouteTraining routeTraining, NetworkControllerSetting setting, IEventAggregator messenger, IMpLogger mpLogger, IMetricManager metricManager)
            : this(RoomId.RoomForRoute(setting.RouteId),
                routeTraining,
                setting,
                messenger,
                mpLogger,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.Ride)
                    .WithTraining<RouteRider>(routeTraining),
                metricManager)
        {
        }

        /// <summary>
        /// Subclasses can supply their own room and builder. routeTraining.StartTimeUtc becomes the
        /// event start time given to the client, so routeTraining must not be null here.
        /// </summary>
        protected NetworkControllerRide(RoomId roomId,
            RouteTraining routeTraining,
            NetworkControllerSetting setting, IEventAggregator messenger, IMpLogger mpLogger,
            MultiplayerClientDataManagerBuilder multiplayerClientBuilder,
            IMetricManager metricManager)
            : base(roomId, setting, messenger, mpLogger, false, multiplayerClientBuilder ?? throw new ArgumentNullException(nameof(multiplayerClientBuilder)),metricManager, routeTraining.StartTimeUtc)
        {
            this.routeTraining = routeTraining;
        }

        protected override bool ShouldClientStart()
        {
            // Update calls this every tick, so once IsFinished turns true no new client is
            // created, even after EndClient has cleared the old one.
            return base.ShouldClientStart() && !routeTraining.IsFinished;
        }

        protected virtual void HandleNewUserSettingsData(UserSettingsDataLocal userSettings)
        {
            // For group ride trainings the setting is ignored and rider visibility is left
            // unchanged.
            if (routeTraining is GroupRideTraining)
            {
                return;
            }
            MultiplayerClientDataManager.HideNetRiders(userSettings.HideNetRiders);
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            HandleNewUserSettingsData(message.Data);
        }

        /// <summary>
        /// Only a level change of this training's main rider matters; messages for other riders,
        /// and null messages, are dropped.
        /// </summary>
        void IHandle<CareerLevelChangedMessage>.Handle(CareerLevelChangedMessage message)
        {
            //handle local data change
            if (message == null || message.FirebaseUid != routeTraining.MainRider.FirebaseUid)
            {
                return;
            }

            //send info about new level only in ride mode
            if (Client != null && Client.State.IsConnected)
            {
                Client.SendRidersInfo(false);
            }
        }

        /// <summary>
        /// Performs the same send as the level-change handler, without the rider check, and does
        /// nothing when there is no connected client.
        /// </summary>
        public void SendRidersInfo()
        {
            if (Client != null && Client.State.IsConnected)
            {
                Client.SendRidersInfo(false);
            }
        }
    }
}
