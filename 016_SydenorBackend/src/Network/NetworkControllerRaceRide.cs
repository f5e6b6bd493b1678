/*
 * Manages the multiplayer connection for an online race. The room is keyed by the race's event
 * session guid and route id. The client data manager carries the race start time, the event finish
 * and the training, and takes its server time provider from the IoC container. When the main
 * rider's career level changes, the controller resends the riders info over a connected client.
 */
using Sydenor.Backend.Logging.Metrics;
using MPCommon.Loggers;
using MPCommon.Messages;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Route.Detail;
using Caliburn.Micro;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerRaceRide : NetworkControllerWatch,
        IHandle<CareerLevelChangedMessage>
    {
        private readonly RaceTraining raceTraining;
        public NetworkControllerRaceRide(RaceTraining raceTraining, EventFinish eventFinish, NetworkControllerSetting settings, IEventAggregator messenger, IMpLogger mpLogger, IMetricManager metricManager) : base(RoomId.RoomForEvent(raceTraining.OnlineRace.EventSessionGuid, raceTraining.OnlineRace.Route.Id), settings, messenger, mpLogger, false,
            new MultiplayerClientDataManagerBuilder(MultiplayerClientType.RaceRide) 
                .WithEventStartUtc(raceTraining.OnlineRace.StartTimeUtc)
                .WithDateTimeProvider(IoC.Get<IServerDateTimeProvider>())
                .WithEventFinish(eventFinish)
                .WithEvent(raceTraining)
            , metricManager, raceTraining.StartTimeUtc
            )
        {
            this.raceTraining = raceTraining;
        }

        /// <summary>
        /// Ignores null messages and messages for any rider other than the main rider. It sends
        /// nothing while the client is missing or not connected.
        /// </summary>
        void IHandle<CareerLevelChangedMessage>.Handle(CareerLevelChangedMessage message)
        {
            if (message == null || message.FirebaseUid != raceTraining.MainRider.FirebaseUid)
                return;
            
            if (Client != null && Client.State.IsConnected)
            {
                Client.SendRidersInfo(false);
            }
        }
    }
}
