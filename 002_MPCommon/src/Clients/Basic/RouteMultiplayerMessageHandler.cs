/*
 * Reacts to connection events and server messages on a standard route by driving the client
 * service, the state container and the route worker. On connect it sends the connect message,
 * marks the state Connected and, outside watch mode, pushes an ordered rider info. Every refusal
 * or failure ends in the reason-based OnDisconnected, which hands the reason to the client
 * service. Incoming riders info and runtime data go to the worker, and runtime data can trigger a
 * request for riders still missing info. Split results only produce an error log here.
 */
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using System;

namespace MPCommon.Clients.Basic
{
    /// <summary>
    /// Handler for standard routes
    /// </summary>
    public class RouteMultiplayerMessageHandler : IMultiplayerMessageHandler
    {
        private readonly IMpLogger mpLogger;
        private readonly Monitoring.IMpMonitor mpMonitor;
        private readonly IMultiplayerStateContainer stateContainer;
        private readonly ConnectionInfo connectionInfo;
        private readonly IRouteClientWorker clientWorker;
        private readonly IMultiplayerClientService clientService;

        public RouteMultiplayerMessageHandler(
            IMpLogger mpLogger,
            Monitoring.IMpMonitor mpMonitor,
            IMultiplayerStateContainer stateContainer,
            ConnectionInfo connectionInfo,
            IRouteClientWorker clientWorker,
            IMultiplayerClientService clientService)
        {
            this.mpLogger = mpLogger;
            this.mpMonitor = mpMonitor;
            this.stateContainer = stateContainer;
            this.connectionInfo = connectionInfo;
            this.clientWorker = clientWorker;
            this.clientService = clientService;
        }

        public void OnConnected(INetClientController clientController)
        {
            // The timeout decision is set here and reset in OnRidersInfo. The connect message goes
            // out before the state turns Connected, and the first rider info follows with ordered
            // set to true unless in watch mode.
            clientController.SendRiderInfoTimeout.Set();
            clientService.SendConnect(clientController);
            stateContainer.SetNewConnectionState(ConnectionStateType.Connected);
            if (!clientService.IsWatchMode)
            {
                clientService.SendRiderInfo(clientController, true);
            }

            mpLogger.Info("Peer connected {EndPoint}", clientController?.Address);

            // A failing monitor is logged and does not undo the connection handling above.
            try
            {
                mpMonitor?.OnConnect();
            }
            catch (Exception e)
            {
                mpLogger.Error(e, "Error in {ClassName} instance in method {MethodName}", nameof(Monitoring.IMpMonitor), nameof(Monitoring.IMpMonitor.OnConnect));
            }
        }

        /// <summary>
        /// Every disconnect path in this class ends in this overload.
        /// </summary>
        public void OnDisconnected(DisconnectedReasonType disconnectedReason)
        {
            clientService.SetDisconnected(disconnectedReason);
        }

        /// <summary>
        /// A usable endpoint is parsed and stored into the shared ConnectionInfo before Redirect is
        /// reported, so the new address is already in place. An empty endpoint or a parse exception
        /// reports ByNetwork instead.
        /// </summary>
        private void OnRedirected(INetClientController clientController, string newEndPoint)
        {
            try
            {
                if (!string.IsNullOrEmpty(newEndPoint))
                {
                    connectionInfo.Endpoint = IpUtils.ParseIPEndPoint(newEndPoint, 14325).ToString();
                    this.OnDisconnected(DisconnectedReasonType.Redirect);
                    mpLogger.Info("Reconnecting to local port: {Address} Endpoint: {EndPoint}", clientController?.Address, connectionInfo.Endpoint);
                }
                else
                {
                    mpLogger.Warn("Reconnecting failed, redirect endpoint was empty", clientController?.Address, connectionInfo.Endpoint);
                    this.OnDisconnected(DisconnectedReasonType.ByNetwork);
                }
            }
            catch (Exception e)
            {
                mpLogger.Error(e, "Redirecting cannot be handled, because Error: {Message}", e.Message);
                this.OnDisconnected(DisconnectedReasonType.ByNetwork);
            }
        }

        public void OnDisconnected(INetClientController clientController, ConnectRefusedMessage msg)
        {
            // A null controller is logged and treated as a network disconnect before msg is read.
            if(clientController == null)
            {
                mpLogger.Error("Try to disconnect already disconnected client");
                this.OnDisconnected(DisconnectedReasonType.ByNetwork);
                return;
            }

            mpLogger.Warn("Server connection local Address: {Address} refused reason: {Reason}", clientController?.Address, msg.Reason);
            // Each refusal reason maps to one disconnect reason, except Redirect, which goes
            // through OnRedirected. Values outside the enum fall to ByNetwork and are logged.
            switch (msg.Reason)
            {
                case ConnectRefusedReason.OldClient:
                    this.OnDisconnected(DisconnectedReasonType.ServerRefusedOldClient);
                    break;
                case ConnectRefusedReason.Banned:
                    this.OnDisconnected(DisconnectedReasonType.Banned);
                    break;
                case ConnectRefusedReason.RiderAlreadyConnected:
                    this.OnDisconnected(DisconnectedReasonType.ServerRefusedRiderAlreadyConnected);
                    break;
                case ConnectRefusedReason.ClientInvalidTime:
                    this.OnDisconnected(DisconnectedReasonType.ServerRefusedInvalidClientTime);
                    break;
                case ConnectRefusedReason.Redirect:

                    var redirectEndPoint = msg.GetRedirectEndPoint();
                    this.OnRedirected(clientController, redirectEndPoint);
                    break;
                default:
                    this.OnDisconnected(DisconnectedReasonType.ByNetwork);
                    mpLogger.Error("Unknown server connection refused for local port: {Address} Endpoint: {EndPoint} reason: {Reason}", clientController?.Address, connectionInfo.Endpoint, msg.Reason);
                    break;
            }
        }

        public void OnRidersInfo(INetClientController clientController, RidersInfoMessage msg)
        {
            // When Riders is null, the logged count is empty rather than zero.
            mpLogger.Debug("Received riders info of riders count: {RidersCount}", msg.Riders?.Count);

            // we do not need to send, we want just information 
            clientController.SendRiderInfoTimeout.Reset();
            this.clientWorker.UpdateRidersInfo(msg);
        }

        /// <summary>
        /// Virtual so a subclass can change handling. This version shifts each rider's Time by the
        /// current latency, so Time 10000 with a latency of 40 becomes 10040, before the shared
        /// processing runs.
        /// </summary>
        public virtual void OnRidersRuntimeData(INetClientController clientController, RidersRuntimeDataMessage msg)
        {
            // add latency to receive timestamp
            int latency = clientController.Latency;
            // Changes the received message in place, so the worker sees the adjusted times.
            foreach (var data in msg.RidersData)
            {
                data.Time += latency;
            }

            OnRidersRuntimeDataInternal(clientController, msg);
        }

        /// <summary>
        /// Callable from overrides; it applies no latency shift itself.
        /// </summary>
        protected void OnRidersRuntimeDataInternal(INetClientController clientController, RidersRuntimeDataMessage msg)
        {
            // fetch ridersInfo for active rides on server
            RidersInfoRequestMessage reqMsg = this.clientService.CreateMessage<RidersInfoRequestMessage>();

            // The worker consumes the runtime data and adds to reqMsg the rider ids it still needs
            // info for.
            this.clientWorker.UpdateRidersRuntimeData(msg, reqMsg);

            // there are information we do not have -> fire request
            if (reqMsg.HasRiderIds)
            {
                this.clientService.SendRidersInfoRequest(clientController, reqMsg);
            }
        }

        /// <summary>
        /// The base route handling expects no split results and only logs an error; subclasses can
        /// override it.
        /// </summary>
        public virtual void OnSplitResults(INetClientController clientController, SplitResultsMessage msg)
        {
            mpLogger.Error("Received split result, but no online race");
        }

        /// <summary>
        /// Answers the server's request with a non-ordered rider info, unlike the ordered one sent
        /// on connect.
        /// </summary>
        public void OnRiderInfoRequest(INetClientController clientController)
        {
            this.clientService.SendRiderInfo(clientController);
        }
    }
}
