/*
 * Runs one room connection through a single polling loop: Connect starts the network layer once
 * and opens a connection, and each Poll then handles network events before anything is sent. While
 * connected, Poll first sends any rider info the sending buffer handed over, then runtime data and
 * splits when their interval has passed; while disconnected, it reconnects at a limited rate. The
 * service, the message handler and the listener share one state container, serializer and sending
 * buffer, so the connection state the handler records is what Poll decides on. The buffer's event
 * only stores a message under a lock, and Poll takes it out.
 */
using System;
using MPCommon.Buffer;
using MPCommon.Buffer.Args;
using MPCommon.Clients.Basic;
using MPCommon.Clients.LiteNetLib;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using MPCommon.Monitoring;

namespace MPCommon.Clients
{
    /// <summary>
    /// The UDP client of one room: a LiteNetLib layer with one connection, the message handler and
    /// the sending service for the ride kind. Everything runs in Poll: network events, own runtime
    /// data once per interval, rider info let through by the sending buffer, and the reconnect
    /// after a network drop or a redirect.
    /// </summary>
    public class MultiplayerClient : IMultiplayerClient
    {
        private readonly ConnectionInfo connectionInfo;
        private readonly IMpLogger logger;
        private readonly BasicStateContainer stateContainer = new BasicStateContainer();
        private readonly MPNetSerializer serializer = new MPNetSerializer();
        /// <summary>
        /// Throttles own rider info to one flush per RiderInfoSendingInterval and raises
        /// SendRiderInfo with the newest message.
        /// </summary>
        private readonly RiderInfoSendingBuffer riderInfoSendingBuffer = new RiderInfoSendingBuffer(Config.RiderInfoSendingInterval);
        private readonly IMultiplayerClientService service;
        private readonly UdpClientListener listener;
        private readonly INetLayerManager layer;
        /// <summary>
        /// Guards pendingRiderInfo, which the buffer's event writes and Poll reads.
        /// </summary>
        private readonly object pendingLock = new object();

        /// <summary>
        /// At most one message waits here; null means nothing to send.
        /// </summary>
        private SendRiderInfoEventArgs pendingRiderInfo;
        /// <summary>
        /// Set by the first Connect and cleared by Disconnect; while false, Poll does nothing.
        /// </summary>
        private bool started;
        private DateTime lastConnectAttempt;
        /// <summary>
        /// Starts at DateTime's default, so the first connected Poll sends runtime data at once.
        /// </summary>
        private DateTime lastRuntimeDataSent;

        public MultiplayerClient(ConnectionInfo connectionInfo, IMpLogger logger, IMpMonitor monitor,
            IRouteClientWorker clientWorker, RideKind rideKind, bool watchMode)
        {
            this.connectionInfo = connectionInfo;
            this.logger = logger;

            IMultiplayerMessageHandler handler;
            // OnlineRace needs a worker implementing IOnlineRaceClientWorker, or the cast throws;
            // every other ride kind gets the route service and handler.
            if (rideKind == RideKind.OnlineRace)
            {
                var raceWorker = (IOnlineRaceClientWorker)clientWorker;
                service = new RaceMultiplayerClientService(connectionInfo, logger, monitor, serializer, raceWorker,
                    riderInfoSendingBuffer, stateContainer, watchMode);
                handler = new RaceMultiplayerMessageHandler(logger, monitor, stateContainer, connectionInfo, raceWorker, service);
            }
            else
            {
                service = new RouteMultiplayerClientService(connectionInfo, logger, monitor, serializer, clientWorker,
                    riderInfoSendingBuffer, stateContainer, watchMode);
                handler = new RouteMultiplayerMessageHandler(logger, monitor, stateContainer, connectionInfo, clientWorker, service);
            }

            listener = new UdpClientListener(logger, serializer, clientWorker, handler, monitor);
            layer = new LiteNetLayerManager(logger);
            // The buffer may flush on its timer thread; the message waits for the next Poll, so
            // all sending happens on the polling thread.
            riderInfoSendingBuffer.SendRiderInfo += OnSendRiderInfo;
        }

        public IMultiplayerStateContainer State => stateContainer;

        public MultiplayerClientSettings Settings { get; } = new MultiplayerClientSettings();

        /// <summary>
        /// Without a client controller the layer reports 0 latency, 0 MTU and peer id -1.
        /// </summary>
        public int Latency => layer.GetClientController()?.Latency ?? 0;

        public int Mtu => layer.GetClientController()?.Mtu ?? 0;

        public int ClientPeerId => layer.GetClientController()?.PeerId ?? -1;

        /// <summary>
        /// The endpoint is overwritten on each call, but the layer is started only on the first
        /// one; later calls only open a new connection.
        /// </summary>
        public void Connect(string endPoint)
        {
            connectionInfo.Endpoint = endPoint;
            if (!started)
            {
                layer.Start(listener);
                started = true;
            }

            ConnectInternal();
        }

        public void Poll()
        {
            if (!started) return;

            // Events are handled first, so the connected check below sees any connect or drop from
            // this round.
            layer.Poll(Settings.MaxEventsInOnePoll);

            if (stateContainer.IsConnected)
            {
                var controller = layer.GetClientController();
                SendPendingRiderInfo(controller);

                var now = DateTime.UtcNow;
                // The timer restarts at the Poll that sends, not on a fixed grid, so with a 1 s
                // interval and polls 300 ms apart data goes out about every 1.2 s.
                if (now - lastRuntimeDataSent >= Config.RuntimeDataSendInterval)
                {
                    lastRuntimeDataSent = now;
                    service.SendRiderRuntimeData(controller);
                    service.SendSplits(controller);
                }
            }
            else if (stateContainer.State == ConnectionStateType.Disconnected
                     && !stateContainer.IsTotalDisconnected
                     && DateTime.UtcNow - lastConnectAttempt >= Config.ReconnectInterval)
            {
                // Reached only when the state is Disconnected, the drop is not total, and
                // ReconnectInterval (2 s) has passed since the last attempt, so failed tries
                // repeat at that rate.
                logger.Info("Reconnecting after {Reason} to {EndPoint}", stateContainer.DisconnectedReason, connectionInfo.Endpoint);
                ConnectInternal();
            }
        }

        /// <summary>
        /// Unsubscribing before disposing the buffer keeps a late flush from storing a message;
        /// clearing started makes later Polls return at once.
        /// </summary>
        public void Disconnect()
        {
            started = false;
            riderInfoSendingBuffer.SendRiderInfo -= OnSendRiderInfo;
            riderInfoSendingBuffer.Dispose();
            layer.Stop();
            service.SetDisconnected(DisconnectedReasonType.ByClient);
        }

        public void SendKudos(KudosType kudosType)
        {
            service.SendKudos(layer.GetClientController(), kudosType);
        }

        public void SendRidersInfo(bool ordered = false)
        {
            service.SendRiderInfo(layer.GetClientController(), ordered);
        }

        private void ConnectInternal()
        {
            // Stamped before trying, so a failed attempt also waits the full interval before Poll
            // retries.
            lastConnectAttempt = DateTime.UtcNow;
            stateContainer.SetNewConnectionState(ConnectionStateType.Connecting);
            try
            {
                layer.Connect(connectionInfo);
            }
            catch (Exception e)
            {
                logger.Error(e, "Cannot connect to {EndPoint}", connectionInfo.Endpoint);
                // A thrown connect is reported as a network drop, the same reason a lost
                // LiteNetLib connection maps to.
                service.SetDisconnected(DisconnectedReasonType.ByNetwork);
            }
        }

        /// <summary>
        /// Runs on whichever thread the buffer flushes on. Example: a waiting ordered message
        /// followed by an unordered one leaves the newer message waiting with Ordered true.
        /// </summary>
        private void OnSendRiderInfo(object sender, SendRiderInfoEventArgs e)
        {
            lock (pendingLock)
            {
                // A newer message replaces a waiting one but keeps its ordered request.
                pendingRiderInfo = new SendRiderInfoEventArgs(e.Ordered || pendingRiderInfo?.Ordered == true, e.Message);
            }
        }

        /// <summary>
        /// Takes and clears the waiting message under the lock, then sends outside it, so the
        /// buffer's thread is never held up by a send.
        /// </summary>
        private void SendPendingRiderInfo(INetClientController controller)
        {
            SendRiderInfoEventArgs pending;
            lock (pendingLock)
            {
                pending = pendingRiderInfo;
                pendingRiderInfo = null;
            }

            if (pending != null)
            {
                service.SendRiderInfoNow(controller, pending.Message, pending.Ordered);
            }
        }
    }
}
