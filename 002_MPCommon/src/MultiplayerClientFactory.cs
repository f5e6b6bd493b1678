using System;
using MPCommon.Clients;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using MPCommon.Monitoring;

namespace MPCommon
{
    public static class MultiplayerClientFactory
    {
        /// <summary>
        /// Creates the client for the worker's room. A worker that also handles online races gets
        /// the race handler and service; any other the route ones.
        /// </summary>
        public static IMultiplayerClient CreateMultiplayerClient(string appId, IMpLogger logger, IMpMonitor monitor,
            IRouteClientWorker clientWorker, bool watchMode, string sessionId, DateTime? eventStartTimeUtc)
        {
            var connectionInfo = new ConnectionInfo
            {
                AppId = appId,
                ProtocolVersion = Config.ProtocolVersion,
                Room = clientWorker.RoomId,
                SessionId = sessionId,
                EventStartTimeUtc = eventStartTimeUtc
            };
            var rideKind = clientWorker is IOnlineRaceClientWorker ? RideKind.OnlineRace : RideKind.Route;
            return new MultiplayerClient(connectionInfo, logger, monitor, clientWorker, rideKind, watchMode);
        }
    }
}
