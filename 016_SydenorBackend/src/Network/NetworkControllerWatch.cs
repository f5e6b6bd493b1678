/*
 * Manages one multiplayer client and its client data manager for a single room, either in watch
 * mode through the static factories or as the base of the riding controllers. The constructor
 * builds the data manager and subscribes to its roster, kudos and ban events. Roster and MTU
 * changes recompute the low-rate runtime-data period, while kudos and bans are republished on the
 * messenger. The owner must call Update regularly: it prunes inactive users, then creates and
 * connects a client if none exists, and otherwise polls the existing one. A total disconnect ends
 * the client and sets TotalDisconnected, which keeps Update from starting a new one; only a
 * Connected state clears the flag.
 */
using System;
using Caliburn.Micro;
using MPCommon;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using NLog;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Network.Monitoring;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerWatch : EventAggregatorSubscriber
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Null until StartClient creates it and again after EndClient. ShouldClientStart treats
        /// null as the signal to connect.
        /// </summary>
        private IMultiplayerClient client;
        /// <summary>
        /// MTU the period was last computed for. It is reset to 0 with each new client, so the
        /// first non-zero MTU reported triggers a recomputation.
        /// </summary>
        private long lastUsedMtuSize;

        /// <summary>
        /// The same instance is handed to the data manager builder and recomputed by
        /// UpdateNetworkPeriod.
        /// </summary>
        private readonly NetworkRuntimeDataUpdatePeriod runtimeDataUpdatePeriod;
        private readonly IMpLogger mpLogger;
        /// <summary>
        /// Passed to the client factory; the static factories set it to true, while the ride and
        /// workout controllers set it to false.
        /// </summary>
        private readonly bool watchMode;
        private readonly DateTime? eventStartTimeUtc;
        private readonly NetworkControllerSetting settings;

        public event Action<ConnectionStateChangeEventArgs> ClientConnectionStateChanged;

        public IMultiplayerClientDataManager MultiplayerClientDataManager { get; }

        /// <summary>
        /// True while connected, or while the data manager still holds data after a disconnect;
        /// always false once the client is null.
        /// </summary>
        public bool DataReceived => client != null && (client.State.IsConnected || MultiplayerClientDataManager.HasData);

        /// <summary>
        /// Set from the client's own total-disconnect state on Disconnected and cleared on
        /// Connected. While it is true, ShouldClientStart refuses to create a client.
        /// </summary>
        private bool TotalDisconnected { get; set; }
        
        public MpSessionMonitor MpSessionMonitor { get; }

        public MultiplayerClientType ClientType => MultiplayerClientDataManager?.ClientType ?? MultiplayerClientType.None;

        private RoomId RoomId { get; }

        private string EndPoint { get; }
        private string ClientAppId { get; }

        public bool IsRace
        {
            get
            {
                return ClientType == MultiplayerClientType.RaceRide || ClientType == MultiplayerClientType.RaceWatch;
            }
        }

        protected IMultiplayerClient Client
        {
            get
            {
                return client;
            }
        }

        /// <summary>
        /// Reports 0 when there is no connected client, so 0 does not separate an unknown latency
        /// from a measured one.
        /// </summary>
        public int ClientLatency
        {
            get
            {
                if (client == null || !client.State.IsConnected)
                {
                    return 0;
                }

                return client.Latency;
            }
        }

        /// <summary>
        /// settings, mpLogger and the builder must be non-null, or ArgumentNullException is thrown.
        /// The caller's builder already carries the client type and type-specific options; this
        /// constructor adds the shared ones and builds the data manager.
        /// </summary>
        protected NetworkControllerWatch(RoomId roomId, NetworkControllerSetting settings, IEventAggregator messenger, IMpLogger mpLogger, 
            bool watchMode, MultiplayerClientDataManagerBuilder multiplayerClientBuilder, IMetricManager metricManager,
            DateTime? eventStartTimeUtc = null)
            : base(messenger, true)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings), "MP settings can not be null");
            RoomId = roomId;
            this.mpLogger = mpLogger ?? throw new ArgumentNullException(nameof(mpLogger));
            this.watchMode = watchMode;
            this.eventStartTimeUtc = eventStartTimeUtc;
            EndPoint = settings.MpEndPointUrl;
            ClientAppId = settings.MpClientAppId;
            runtimeDataUpdatePeriod = new NetworkRuntimeDataUpdatePeriod();
            MpSessionMonitor = new MpSessionMonitor();
            TotalDisconnected = false;

            MultiplayerClientDataManager = (multiplayerClientBuilder ?? throw new ArgumentNullException(nameof(multiplayerClientBuilder)))
                .WithSettings(settings)
                .WithRoomId(RoomId)
                .WithConnectionLimitationStatus(settings.ConnectionLimitation)
                .WithUpdatePeriod(runtimeDataUpdatePeriod)
                .WithMessenger(messenger)
                .WithMetricManager(metricManager)
                .Build();

            // These six subscriptions are undone in DoDisposeManaged; adding one here needs a
            // matching removal there.
            MultiplayerClientDataManager.RiderRemoved += MultiplayerClientDataManagerOnRiderRemoved;
            MultiplayerClientDataManager.RiderAdded += MultiplayerClientDataManagerOnRiderAdded;
            MultiplayerClientDataManager.RuntimeDataUpdated += MultiplayerClientDataManagerOnRuntimeDataUpdated;
            MultiplayerClientDataManager.KudosReceived += MultiplayerClientDataManagerOnKudosReceived;
            MultiplayerClientDataManager.RiderDisconnected += MultiplayerClientDataManagerOnRiderDisconnected;
            MultiplayerClientDataManager.UserBanned += MultiplayerClientDataManagerOnUserBanned;
        }

        private void MultiplayerClientDataManagerOnKudosReceived(KudosReceivedMessage msg)
        {
            // Null kudos messages are dropped instead of published.
            if (msg != null)
            {
                messenger?.PublishOnBackgroundThread(msg);
            }
        }

        private void MultiplayerClientDataManagerOnRuntimeDataUpdated()
        {
            // Recomputes only when the MTU differs from the last one used; while it stays
            // unchanged, runtime-data updates trigger no recomputation.
            if (client != null && lastUsedMtuSize != client.Mtu)
            {
                UpdateNetworkPeriod();
                lastUsedMtuSize = client.Mtu;
            }
        }

        /// <summary>
        /// Rider count feeds the period calculation, so every disconnect, addition or removal
        /// recomputes it.
        /// </summary>
        private void MultiplayerClientDataManagerOnRiderDisconnected(NetRider obj)
        {
            UpdateNetworkPeriod();
        }

        private void MultiplayerClientDataManagerOnRiderAdded(int arg1, NetRider arg2)
        {
            UpdateNetworkPeriod();
        }

        private void MultiplayerClientDataManagerOnRiderRemoved(NetRider obj)
        {
            UpdateNetworkPeriod();
        }

        private void MultiplayerClientDataManagerOnUserBanned(string firebaseUid, string userName, bool isMainRider)
        {
            // Ban notifications are republished on the messenger as a UserBannedMessage, including
            // whether the banned user is the main rider.
            messenger?.PublishOnBackgroundThread(new Multiplayer.Message.UserBannedMessage(firebaseUid, userName, isMainRider));
        }

        protected virtual bool ShouldClientStart()
        {
            // A client is wanted only when none exists, an endpoint is configured and the last
            // disconnect was not total. An empty endpoint disables multiplayer for this
            // controller.
            return client == null && !string.IsNullOrEmpty(EndPoint) && TotalDisconnected == false;
        }

        public void Update()
        {
            // Inactive users are pruned every tick, even without a client, before any connect or
            // poll.
            MultiplayerClientDataManager.RemoveInactiveUsers();

            if (ShouldClientStart())
            {
                //mp client disconnected by some reason - try again
                StartClient();
                // The tick that starts a client does not poll it; polling begins on the next
                // Update.
                return;
            }

            client?.Poll();
        }

        private void StartClient()
        {
            if (!ShouldClientStart())
            {
                return;
            }

            // With the BroadCast limitation flag set, no client is created. Because client stays
            // null, Update comes back here on every tick.
            if (MultiplayerClientDataManager.ConnectionLimitation.HasFlag(ConnectionLimitationStatus.BroadCast))
            {
                //in summary only MP broadcast is available
                return;
            }

            if (client != null)
            {
                Log.Warn("Try to connect to MPServer, but client has been already created - skip");
                return;
            }

            lastUsedMtuSize = 0;

            // The client gets the session monitor and the data manager, plus the watch mode,
            // training session id and event start time captured at construction.
            client = MultiplayerClientFactory.CreateMultiplayerClient(ClientAppId, mpLogger, MpSessionMonitor, MultiplayerClientDataManager, watchMode, settings.TrainingSessionId, eventStartTimeUtc);
            // The handler is attached before Connect so state changes raised during connecting are
            // not missed.
            client.State.ConnectionStateChanged += Client_StateChanged;
            client.Connect(EndPoint);
        }

        /// <summary>
        /// Detaching before Disconnect means a Disconnected state caused by this call is not
        /// handled here. TotalDisconnected keeps its value and ClientConnectionStateChanged is not
        /// raised. Does nothing when no client exists.
        /// </summary>
        public void EndClient()
        {
            if (client != null)
            {
                client.State.ConnectionStateChanged -= Client_StateChanged;
                client.Disconnect();
                client = null;
            }
        }

        /// <summary>
        /// Updates local state, then forwards Connecting, Connected and Disconnected states to
        /// ClientConnectionStateChanged; other states are ignored. Any exception here, including
        /// one from a subscriber, is logged rather than propagated.
        /// </summary>
        private void Client_StateChanged(object sender, ConnectionStateChangeEventArgs e)
        {
            try
            {
                switch (e.ConnectionState)
                {
                    case ConnectionStateType.Connecting:
                        //connecting again: internal exception while connection, lost connection
                        ClientConnectionStateChanged?.Invoke(e);
                        break;
                    case ConnectionStateType.Connected:
                        //connection has been established (stage 1)
                        TotalDisconnected = false;
                        // The data manager learns this client's peer id on each connection.
                        MultiplayerClientDataManager.SetClientPeerId(client.ClientPeerId);
                        if (Log.IsDebugEnabled && Settings.AppConfig.Debug.DebugMpCommon)
                        {
                            Log.Debug("MPClient connected [PeerId: {PeerId}]", client.ClientPeerId);
                        }

                        ClientConnectionStateChanged?.Invoke(e);
                        break;
                    case ConnectionStateType.Disconnected:
                        //total disconnect, client will be null now
                        //possible reasons: disconnect by itself quit, internal exception, disconnect() was invoked
                    
                        if (client == null)
                        {
                            // The client was already ended, so there is nothing left to update or
                            // forward.
                            return;
                        }

                        // Recorded before EndClient nulls the client, so a total disconnect keeps
                        // Update from recreating it. A non-total disconnect leaves the client in
                        // place.
                        TotalDisconnected = client.State.IsTotalDisconnected;
                        ClientConnectionStateChanged?.Invoke(e);

                        if (client.State.IsTotalDisconnected)
                        {
                            EndClient();
                        }

                        break;
                }
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Error while handling connection state change event [Status: {Status}, Reason: {Reason}]", e.ConnectionState, e.DisconnectedReason);
            }
        }

        /// <summary>
        /// Base disposal runs first. The data manager is disposed last, after its handlers are
        /// removed and the client is ended.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            base.DoDisposeManaged();

            MultiplayerClientDataManager.RiderRemoved -= MultiplayerClientDataManagerOnRiderRemoved;
            MultiplayerClientDataManager.RiderAdded -= MultiplayerClientDataManagerOnRiderAdded;
            MultiplayerClientDataManager.RuntimeDataUpdated -= MultiplayerClientDataManagerOnRuntimeDataUpdated;
            MultiplayerClientDataManager.KudosReceived -= MultiplayerClientDataManagerOnKudosReceived;
            MultiplayerClientDataManager.RiderDisconnected -= MultiplayerClientDataManagerOnRiderDisconnected;
            MultiplayerClientDataManager.UserBanned -= MultiplayerClientDataManagerOnUserBanned;

            EndClient();

            MultiplayerClientDataManager.Dispose();
        }

        /// <summary>
        /// Returns false without sending when there is no client or it is not connected; true means
        /// the kudos was handed to the client.
        /// </summary>
        public bool TrySendKudos(KudosType kudosType)
        {
            if (client == null)
            {
                return false;
            }
            if (!client.State.IsConnected)
            {
                return false;
            }
            client.SendKudos(kudosType);
            return true;
        }

        private void UpdateNetworkPeriod()
        {
            // Skipped when there is no client or before it reports a positive MTU.
            if (client != null && client.Mtu > 0)
            {
                // The high-rate packet count is fixed at 5. Example: with 54 runtime entries per
                // packet and 100 riders, (100 - 270 + 53) / 54 truncates to -2, so the low-rate
                // period is raised to its 1-second floor.
                runtimeDataUpdatePeriod.UpdateLowRatePeriod(client.Mtu, MultiplayerClientDataManager.NetRidersCount, 5);
            }
        }

        public static NetworkControllerWatch CreateNetworkWatchControllerForRace(IServerDateTimeProvider serverDateTimeProvider, EventDetail eventDetail, EventFinish eventFinish
            , NetworkControllerSetting settings, IEventAggregator messenger, IMetricManager metricManager)
        {
            // Race spectating: the room comes from the event session and route, and the client
            // runs in watch mode. The data manager also gets the event start, the server time
            // provider and finish data. The logger is resolved from the IoC container.
            return new NetworkControllerWatch(RoomId.RoomForEvent(eventDetail.EventSessionGuid, eventDetail.Route.Id),
                settings, messenger, IoC.Get<IMpLogger>(), true,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.RaceWatch)
                    .WithEventStartUtc(eventDetail.StartTimeUtc)
                    .WithDateTimeProvider(serverDateTimeProvider)
                    .WithEventFinish(eventFinish),
                metricManager, eventDetail.StartTimeUtc);
        }

        public static NetworkControllerWatch CreateNetworkWatchControllerForGroupRide(IServerDateTimeProvider serverDateTimeProvider, EventDetail eventDetail
            , NetworkControllerSetting settings, IEventAggregator messenger, IMetricManager metricManager
            , string clientFirebaseUid)
        {
            // Group ride spectating uses the same room and time setup as a race, but adds the
            // watching user's Firebase uid and has no finish data.
            return new NetworkControllerWatch(RoomId.RoomForEvent(eventDetail.EventSessionGuid, eventDetail.Route.Id),
                settings, messenger, IoC.Get<IMpLogger>(), true,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.GroupRideWatch)
                    .WithEventStartUtc(eventDetail.StartTimeUtc)
                    .WithClientFirebaseUid(clientFirebaseUid)
                    .WithDateTimeProvider(serverDateTimeProvider),
                metricManager, eventDetail.StartTimeUtc);
        }

        public static NetworkControllerWatch CreateNetworkWatchControllerForRide(NetworkControllerSetting settings, IEventAggregator messenger, IMetricManager metricManager, string clientFirebaseUid)
        {
            // Spectating a route ride: the room is chosen by route id only, and there is no event
            // start time.
            return new NetworkControllerWatch(RoomId.RoomForRoute(settings.RouteId),
                settings, messenger, IoC.Get<IMpLogger>(), true,
                new MultiplayerClientDataManagerBuilder(MultiplayerClientType.RideWatch)
                    .WithClientFirebaseUid(clientFirebaseUid), 
                metricManager);
        }
    }
}
