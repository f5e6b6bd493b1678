/*
 * Manages the multiplayer connection for a group ride. The room is keyed by the group ride's event
 * session guid and route id. The client data manager is built with the training, the event start
 * time and the server time provider. It adds finish handling to the base start decision: after the
 * training has finished, the client keeps running only while the finish packet is still waiting
 * for confirmation and no more than five seconds have passed since it was sent.
 */
using Caliburn.Micro;
using Sydenor.Backend.Logging.Metrics;
using MPCommon.Loggers;
using MPCommon.Messages;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Training;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using System;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Settings;
using JetBrains.Annotations;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerGroupRide : NetworkControllerRide
    {
        private readonly GroupRideTraining groupRideTraining;
        /// <summary>
        /// After this long without confirmation, a sent finish packet is treated as lost.
        /// </summary>
        private readonly TimeSpan confirmFinishedPacketTimeout = TimeSpan.FromSeconds(5);
        
        public NetworkControllerGroupRide(GroupRideTraining training, IServerDateTimeProvider serverTimeSync,
            NetworkControllerSetting settings, IEventAggregator messenger, IMpLogger mpLogger,
            IMetricManager metricManager)
            : base(
                RoomId.RoomForEvent(training.GroupRide.EventSessionGuid, training.GroupRide.Route.Id), training, settings, 
                messenger, mpLogger,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.GroupRide)
                    .WithEvent(training)
                    .WithEventStartUtc(training.GroupRide.StartTimeUtc)
                    .WithDateTimeProvider(serverTimeSync)
                ,
                metricManager)
        {
            groupRideTraining = training;
        }

        /// <summary>
        /// Returns how long ago the finish packet was sent. While the timestamp still holds
        /// TimeSpan.MinValue it returns MinValue, which is below any timeout.
        /// </summary>
        public TimeSpan TimeSinceFinishPacketSend(TimeSpan now)
        {
            if (MultiplayerClientDataManager.FinishPacketTimeStamp != TimeSpan.MinValue)
            {
                return now - MultiplayerClientDataManager.FinishPacketTimeStamp;
            }
            return MultiplayerClientDataManager.FinishPacketTimeStamp;
        }
        
        /// <summary>
        /// Only a finished training changes the base answer. A confirmed finish stops the client. A
        /// pending finish packet keeps it running until the timeout passes; for example, a packet
        /// sent at 10s gives true at 13s (3s) and false at 16s (6s).
        /// </summary>
        protected override bool ShouldClientStart()
        {
            var shouldClientStart =  base.ShouldClientStart();
            
            if (shouldClientStart && groupRideTraining.State == TrainingState.Finished)
            {
                if (MultiplayerClientDataManager.IsFinishStatusConfirmed)
                {
                    return false;
                }
                
                // A timestamp equal to TimeSpan.MaxValue skips the timeout check and keeps the
                // base result.
                if (MultiplayerClientDataManager.FinishPacketTimeStamp != TimeSpan.MaxValue)
                {
                    var isFinishPacketLost = TimeSinceFinishPacketSend(Clock.Now) > confirmFinishedPacketTimeout;
                    return !isFinishPacketLost;
                }
            }

            return shouldClientStart;
        }

        /// <summary>
        /// Empty override: this controller ignores user settings updates.
        /// </summary>
        protected override void HandleNewUserSettingsData(UserSettingsDataLocal userSettings) {}
    }
}
