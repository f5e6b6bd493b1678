/*
 * Receives LiteNetLib network events for the client and turns them into calls on the message
 * handler, the worker and the optional monitor. Each received packet begins with a message type
 * header that selects which body to deserialize and which handler method receives it. Unknown
 * types and decoding errors are logged rather than thrown. A disconnect is mapped to a reason,
 * unless the remote side closed the connection with a ConnectRefused body, which is passed on
 * instead. Latency updates feed the worker, running max and average statistics, and the monitor.
 */
using System;
using System.Net;
using System.Net.Sockets;
using LiteNetLib;
using LiteNetLib.Utils;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Monitoring;

namespace MPCommon.Clients;

public class UdpClientListener: INetEventListener
{
    /// <summary>
    /// Interval for repeating the same socket error; a different SocketError is logged immediately.
    /// </summary>
    private static readonly TimeSpan SameErrorLogInterval = TimeSpan.FromSeconds(30);
    
    private readonly IMpLogger mpLogger;
    private readonly MPNetSerializer serializer;
    private readonly IMultiplayerMessageHandler handler;
    private readonly IMpMonitor? mpMonitor;
    private readonly IRouteClientWorker clientWorker;

    /// <summary>
    /// These latency statistics accumulate over every update for the lifetime of the listener.
    /// </summary>
    private int lastLatency = 0;
    private int maxLatency = 0;
    private int latencyCounter = 0;
    private double avgLatency = 0;

    private SocketError lastSocketError = default;
    private DateTime lastErrorReceived = DateTime.MinValue;

    public UdpClientListener(IMpLogger mpLogger, MPNetSerializer serializer, IRouteClientWorker clientWorker, IMultiplayerMessageHandler handler, IMpMonitor? mpMonitor)
    {
        this.mpLogger = mpLogger;
        this.serializer = serializer;
        this.handler = handler;
        this.mpMonitor = mpMonitor;
        this.clientWorker = clientWorker;
    }
    
    void INetEventListener.OnNetworkReceiveUnconnected(IPEndPoint remoteEndPoint, NetPacketReader reader, UnconnectedMessageType messageType)
    {
        mpLogger.Warn("Unconnected receive from: {EndPoint}, type: {MsgType}", remoteEndPoint, messageType);
    }
        
    void INetEventListener.OnConnectionRequest(ConnectionRequest request)
    {
        // The request is only logged; this method neither accepts nor rejects it.
        mpLogger.Error("Connection request from: {EndPoint}", request?.RemoteEndPoint);
    }

    public void OnPeerConnected(NetPeer peer)
    {
        handler.OnConnected(peer.GetController());
    }
        
    void INetEventListener.OnPeerDisconnected(NetPeer peer, DisconnectInfo disconnectInfo)
    {
        mpLogger.Info("Peer disconnected {Address}, reason: {Reason} (socketErrorCode: {SocketErrorCode})", 
            peer?.Address, disconnectInfo.Reason, disconnectInfo.SocketErrorCode);
        
        // Fallback reason, used unless a ConnectRefused body is found below.
        var reason = disconnectInfo.Reason.ToReason();

        // read disconnect reason from body
        if (disconnectInfo.Reason == DisconnectReason.RemoteConnectionClose)
        {
            var additionalData = disconnectInfo.AdditionalData;
            // A remote close may carry no payload, in which case the mapped reason is used.
            if (!additionalData.EndOfData)
            {
                try
                {
                    var messageType = serializer.DeserializeType(additionalData);
                    if (messageType == MessageType.ConnectRefused)
                    {
                        var body = serializer.DeserializeBody<ConnectRefusedMessage>(additionalData);
                        // The refusal body replaces the generic reason, and return skips the
                        // fallback OnDisconnected call.
                        handler.OnDisconnected(peer.GetController(), body);
                        return;
                    }
                    else
                    {
                        mpLogger.Error("Wrong disconnect message type: {MsgType} form: {EndPoint}", messageType, peer?.Address);
                    }
                }
                catch (MPNetSerializerException ser)
                {
                    mpLogger.Error(ser, "Error deserializing disconnect data from: {EndPoint}", 
                        peer?.Address);
                }
                catch (Exception ex)
                {
                    mpLogger.Error(ex, "Error processing disconnect message from: {EndPoint}", 
                        peer?.Address);
                }
            }
        }
        
        // Reached for every other disconnect reason, and also after a wrong or undecodable
        // disconnect body.
        handler.OnDisconnected( reason);
    }
        
    public void OnNetworkError(IPEndPoint endPoint, SocketError socketError)
    {
        // Example: the same error at 0 s and 10 s logs once, again at 31 s it logs, and a
        // different error at any time logs at once.
        if (lastSocketError != socketError
            || DateTime.Now - lastErrorReceived > SameErrorLogInterval)
        {
            lastSocketError = socketError;
            lastErrorReceived = DateTime.Now;
            mpLogger.Warn("Network error for Endpoint: {Endpoint}: {SocketError}", endPoint, socketError);
        }
    }
        
    void INetEventListener.OnNetworkReceive(NetPeer peer, NetPacketReader reader, byte channelNumber, DeliveryMethod deliveryMethod)
    {
        var controller = peer.GetController();

        try
        {
            // read header
            var messageType = serializer.DeserializeType(reader);
            // The type header is read from the same reader first, so each DeserializeBody call
            // continues from the body that follows it.
            switch (messageType)
            {
                

                // Rider Route
                case MessageType.RidersInfo:
                    handler.OnRidersInfo(controller, serializer.DeserializeBody<RidersInfoMessage>(reader));
                    break;
                case MessageType.RidersInfoRequest:
                    // No body is read for this type; the handler gets only the controller.
                    handler.OnRiderInfoRequest(controller);
                    break;
                case MessageType.RidersRuntimeData:
                    // The body is decoded with usePool: true, as SplitResults below, unlike the
                    // other message types.
                    handler.OnRidersRuntimeData(controller, serializer.DeserializeBody<RidersRuntimeDataMessage>(reader, usePool: true));
                    break;
                
                // Race features
                case MessageType.SplitResults:
                    handler.OnSplitResults(controller,serializer.DeserializeBody<SplitResultsMessage>(reader, usePool: true));
                    break;
                case MessageType.KudosData:
                    // Kudos bypass the message handler and go directly to the worker.
                    clientWorker.ReceiveKudos(serializer.DeserializeBody<KudosDataMessage>(reader));
                    break;
                default:
                    // Unknown types are logged and the packet is ignored.
                    mpLogger.Error("Wrong message type: {MsgType} form: {EndPoint}", messageType, peer?.Address);
                    break;
            }
        } 
        catch (MPNetSerializerException ser)
        {
            mpLogger.Error(ser, "Error deserializing data from: {EndPoint}", 
                peer?.Address);
        }
        catch (Exception ex)
        {
            mpLogger.Error(ex, "Error processing message from: {EndPoint}", 
                peer?.Address);
        }
    }

    void INetEventListener.OnNetworkLatencyUpdate(NetPeer peer, int latency)
    {
        // Stored before the worker call, so the monitor below still receives it if UpdateLatency
        // throws.
        lastLatency = latency;
        try
        {
            clientWorker.UpdateLatency(latency);
        } catch (Exception e)
        {
            mpLogger.Warn("Cannot update latency: {Message}", e.Message);
        }

        // A new maximum is recorded only when it beats the previous one by more than 100: with a
        // max of 200, a latency of 300 is ignored and 301 becomes the new max.
        if (latency > maxLatency + 100)
        {
            maxLatency = latency;
            mpLogger.Debug("Network max. latency: {MaxLatency}", maxLatency);
            mpLogger.Debug("Network max. latency: {MaxLatency}", maxLatency);
        }
        latencyCounter++;
        // Incremental running mean: with an average of 50 after four samples, a fifth sample of
        // 100 gives 50 + 50/5 = 60.
        avgLatency += (latency - avgLatency) / latencyCounter;
        // Logs the average once every 1000 updates.
        if (latencyCounter % 1000 == 0)
        {
            mpLogger.Info("Network avg. latency: {AvgLatency}", avgLatency);
        }
        try
        {
            mpMonitor?.OnLatency( lastLatency);
        }
        catch (Exception e)
        {
            // Monitor exceptions are logged and swallowed, so latency handling continues.
            mpLogger.Error(e, "Error in {ClassName} instance in method {MethodName}", nameof(IMpMonitor), nameof(IMpMonitor.OnLatency));
        }
    }
}
