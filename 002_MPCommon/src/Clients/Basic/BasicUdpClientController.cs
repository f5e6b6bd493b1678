/*
 * Wraps one LiteNetLib NetPeer as an INetClientController. Each Send method serializes a message
 * with the caller's MPNetSerializer and protocol version, then hands the bytes to the peer with a
 * chosen delivery method. Before sending split results, kudos, runtime data or rider info, it
 * writes this peer's RemoteId into the message as the sender id. Null messages are dropped without
 * error. The state properties read directly from the peer.
 */
using LiteNetLib;
using MPCommon.Messages;

namespace MPCommon.Clients.Basic;

public class BasicUdpClientController: INetClientController
{
    
    private readonly NetPeer netPeer;

    /// <summary>
    /// Kept per connection; RouteMultiplayerClientService calls CheckAndSet on it to limit riders
    /// info requests to one per Config.SendRidersInfoTimeout.
    /// </summary>
    public TimeOutDecision SendRiderInfoTimeout { get; } = new(Config.SendRidersInfoTimeout);

    public BasicUdpClientController(NetPeer netPeer)
    {
        this.netPeer = netPeer;
    }
    
    public string Address => netPeer.Address.ToString();

    /// <summary>
    /// The property pattern also yields false when netPeer is null.
    /// </summary>
    public bool IsConnected => netPeer is { ConnectionState: ConnectionState.Connected };

    public int Latency => LiteNetLibUtils.GetLatency(netPeer);

    public uint LocalPort => (uint) netPeer.Port;
    /// <summary>
    /// RemoteId is the id the remote side assigned to this peer; the senders below use it as the
    /// sender id.
    /// </summary>
    public int PeerId => netPeer.RemoteId;
    public int Mtu => netPeer.Mtu;

    public void SendConnectionRequest(MPNetSerializer serializer, ConnectRequestMessage msg, uint protocolVersion)
    {
        netPeer.Send(
            serializer.Serialize(MessageType.ConnectRequest, msg, protocolVersion), DeliveryMethod.ReliableOrdered);
    }
    
    public void Disconnect()
    {
        netPeer.Disconnect();
    }
    
    public void SendRidersInfoRequest(MPNetSerializer serializer, RidersInfoRequestMessage reqMsg, uint protocolVersion)
    {
        netPeer.Send(serializer.Serialize(MessageType.RidersInfoRequest, reqMsg, protocolVersion),
            DeliveryMethod.ReliableUnordered);
    }

    public void SendSplitResult(MPNetSerializer serializer, SplitResultsMessage splitResultsMessage, uint protocolVersion)
    {
        if (splitResultsMessage == null) return;
        // Overwrites PeerId on every result, replacing whatever id the caller put there.
        foreach (var result in splitResultsMessage.Results)
        {
            result.PeerId = PeerId;
        }
        netPeer.Send(serializer.Serialize(MessageType.SplitResults, splitResultsMessage, protocolVersion), DeliveryMethod.ReliableUnordered);
    }
    
    public void SendSplitResultRequest(MPNetSerializer serializer, SplitResultsRequestMesage msg, uint protocolVersion)
    {
        netPeer.Send(serializer.Serialize(MessageType.SplitResultsRequest, msg, protocolVersion), DeliveryMethod.ReliableUnordered);
    }

    public void SendKudos(MPNetSerializer serializer, KudosDataMessage msg, uint protocolVersion)
    {
        if (msg == null) return;
        msg.PeerId = PeerId;
        netPeer.Send(serializer.Serialize(MessageType.KudosData, msg, protocolVersion), DeliveryMethod.ReliableOrdered);
    }

    public void SendRuntimeData(MPNetSerializer serializer, RidersRuntimeDataMessage msg, uint protocolVersion)
    {
        if (msg == null || msg.RidersData == null) return;
        foreach (var rider in msg.RidersData)
        {
            rider.Id = PeerId;
        }
        
        // Sequenced delivery is unreliable and discards packets older than the last one received.
        netPeer.Send(
            serializer.Serialize(MessageType.RidersRuntimeData, msg, protocolVersion),
            DeliveryMethod.Sequenced);
    }

    public void SendRiderInfo(MPNetSerializer serializer, RiderInfoMessage msg, bool ordered,
        uint protocolVersion)
    {
        if (msg == null || msg.Rider == null) return;
        msg.Rider.PeerId = PeerId;
        // ordered selects ReliableOrdered; otherwise ReliableUnordered, which is still reliable
        // but may arrive out of order.
        var method = ordered ? DeliveryMethod.ReliableOrdered : DeliveryMethod.ReliableUnordered;
        
        netPeer.Send(serializer.Serialize(MessageType.RiderInfo, msg, protocolVersion),
            method);
    }
}
