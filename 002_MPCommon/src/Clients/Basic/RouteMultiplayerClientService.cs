/*
 * Builds outgoing client messages and sends them through an INetClientController. Most senders
 * return without error when the controller is null or the shared state container reports not
 * connected, and they catch and log exceptions instead of passing them on. Rider info and kudos
 * are also suppressed while the worker reports an outgoing limitation. SendRiderInfo does not send
 * directly but hands the message to a RiderInfoSendingBuffer, while SendRiderInfoNow performs an
 * immediate send. SetDisconnected updates the state container once and notifies the optional
 * monitor.
 */
using System;
using MPCommon.Buffer;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using MPCommon.Monitoring;

namespace MPCommon.Clients.Basic;

public class RouteMultiplayerClientService : IMultiplayerClientService
{
    private readonly ConnectionInfo connectionInfo;
    private readonly IMpLogger logger;
    private readonly IMpMonitor? monitor;
    private readonly MPNetSerializer serializer;
    private readonly IRouteClientWorker clientWorker;
    private readonly RiderInfoSendingBuffer riderInfoSendingBuffer;
    private readonly IMultiplayerStateContainer stateContainer;

    /// <summary>
    /// False when clientWorker is null or the flag is unset; comparing with true turns the null
    /// from ?. into false.
    /// </summary>
    private bool OutgoingLimitation => clientWorker?.ConnectionLimitation.HasFlag(ConnectionLimitationStatus.OutgoingLimitation) == true;

    public RouteMultiplayerClientService(ConnectionInfo connectionInfo, IMpLogger logger, IMpMonitor? monitor, MPNetSerializer serializer,
        IRouteClientWorker clientWorker, RiderInfoSendingBuffer riderInfoSendingBuffer,
        IMultiplayerStateContainer stateContainer, bool inWatchMode)
    {
        this.connectionInfo = connectionInfo;
        this.logger = logger;
        this.monitor = monitor;
        this.serializer = serializer;
        this.clientWorker = clientWorker;
        this.riderInfoSendingBuffer = riderInfoSendingBuffer;
        this.stateContainer = stateContainer;
        IsWatchMode = inWatchMode;
    }

    // overridable in derived classes
    public virtual void SendSplits(INetClientController? netClientController){}
    
    public void SendConnect(INetClientController netClientController)
    {
        // A missing EventStartTimeUtc is sent as zero ticks.
        var msg = new ConnectRequestMessage
        {
            ProtocolVersion = connectionInfo.ProtocolVersion,
            AppId = connectionInfo.AppId,
            RoomId = connectionInfo.Room,
            WatchMode = IsWatchMode,
            EventStartTimeUtcTicks = connectionInfo.EventStartTimeUtc?.Ticks ?? 0,
            SessionId = connectionInfo.SessionId,
        };
        
        netClientController.SendConnectionRequest(serializer, msg, connectionInfo.ProtocolVersion);
        logger.Debug("ConnectRequest sent.");
    }

    public void SendRiderInfo(INetClientController? netClientController, bool ordered = false)
    {
        // Checks the controller's own connection state, whereas the other senders check
        // stateContainer.IsConnected.
        if (netClientController is not { IsConnected: true }) return;
        if (OutgoingLimitation) return;
        try
        {
            var msg = new RiderInfoMessage();
            clientWorker.FillRiderInfo(msg);
        
            if (msg.Rider == null) return;
            // Overwrites any peer id that FillRiderInfo set with this connection's peer id.
            msg.Rider.PeerId = netClientController.PeerId;

            // Queued through the buffer rather than sent here; a null buffer drops the message.
            riderInfoSendingBuffer?.Send(msg, ordered);
        }
        catch (Exception e)
        {
            logger.Error(e, "Cannot send rider info");
        }
    }
    
    public void SendRidersInfoRequest(INetClientController? clientController, RidersInfoRequestMessage reqMsg)
    {
        if(clientController == null)return;
        if(!stateContainer.IsConnected)return;
        if (reqMsg is not { HasRiderIds: true }) return;
        
        // CheckAndSet gates requests by the per-controller timeout; a false result drops this
        // request without logging.
        if (!clientController.SendRiderInfoTimeout.CheckAndSet())
            return;
        
        try
        {
            clientController.SendRidersInfoRequest(serializer, reqMsg, connectionInfo.ProtocolVersion);
            logger.Debug("Riders info request sent for riders count: {RiderCount}", reqMsg.PeersIds?.Count ?? 0);
        }
        catch (Exception e)
        {
            logger.Error(e, "Cannot send rider info request");
        }
    }

    public void SendKudos(INetClientController? clientController, KudosType kudosType)
    {
        if(clientController == null)return;
        if(!stateContainer.IsConnected)return;
        if (OutgoingLimitation) return;
        
        try
        {
            var msg = serializer.MessagePool.Get<KudosDataMessage>();
            msg.Type = kudosType;
            msg.PeerId = clientController.PeerId;
            clientController.SendKudos(serializer, msg, connectionInfo.ProtocolVersion);
        }
        catch (Exception e)
        {
            logger.Error(e, "Cannot send kudos");
        }
    }

    public void SendRiderRuntimeData(INetClientController? clientController)
    {
        if(clientController == null)return;
        if(!stateContainer.IsConnected)return;
        try
        {
            var msg = serializer.MessagePool.Get<RidersRuntimeDataMessage>();
            clientWorker.FillRidersRuntimeData(msg);

            // Nothing is sent when the worker added no riders.
            if (msg.RidersData.Count <= 0)
                return;
            
            clientController.SendRuntimeData(serializer, msg, connectionInfo.ProtocolVersion);
            logger.Debug("Riders runtime data sent.");
        }
        catch (Exception e)
        {
            logger.Error(e, "Cannot send rider runtime data");
        }
    }

    public void SendRiderInfoNow(INetClientController? clientController, RiderInfoMessage msg, bool ordered)
    {
        if(clientController == null)return;
        if(!stateContainer.IsConnected)return;
        try
        {
            clientController.SendRiderInfo(serializer, msg, ordered, connectionInfo.ProtocolVersion);
            logger.Trace("Rider info sent [PeerId: {PeerId}]", clientController.PeerId);
        }
        catch (Exception e)
        {
            logger.Error(e, "Cannot send rider info");
        }
    }

    /// <summary>
    /// The instance comes from the serializer's message pool rather than from new.
    /// </summary>
    public T CreateMessage<T>() where T:new()
    {
        return serializer.MessagePool.Get<T>();
    }
    
    public bool IsWatchMode { get; }
    public void SetDisconnected(DisconnectedReasonType reasonType)
    {
        // Only the first disconnect is recorded, so later calls keep the original reason and skip
        // the monitor.
        if (stateContainer.State == ConnectionStateType.Disconnected) return;
        stateContainer.SetDisconnectionState(reasonType);
        try
        {
            // Monitor exceptions are logged and swallowed, so they cannot interrupt disconnect
            // handling.
            monitor?.OnDisconnect(reasonType);
        }
        catch (Exception e)
        {
            logger.Error(e, "Implementation of IMpMonitor.OnDisconnect failed");
        }
    }
}
