/*
 * Owns the LiteNetLib NetManager and at most one outgoing peer. Start must run before Poll or
 * Connect, because both use the manager without a null check; Stop discards it. Connect drops any
 * existing peer, opens a new connection with a fixed key, stores a new BasicUdpClientController in
 * the peer's Tag and returns it.
 */
using LiteNetLib;
using MPCommon.Clients.Basic;
using MPCommon.Loggers;
using MPCommon.Model;

namespace MPCommon.Clients.LiteNetLib;

public class LiteNetLayerManager: INetLayerManager
{
    /// <summary>
    /// Passed to IpUtils.ParseIPEndPoint together with the endpoint string.
    /// </summary>
    private const int DefaultPort = 14325;
    private const string ConnectionKey = "YOUR_CONNECTION_KEY";

    private readonly IMpLogger logger;
    
    private NetManager? client;
    private NetPeer? peer;
    
    public LiteNetLayerManager(IMpLogger logger)
    {
        this.logger = logger;
        NetDebug.Logger = logger;
    }

    public void Start(INetEventListener listener)
    {
        // AutoRecycle returns packet readers to the pool after each listener callback;
        // DisconnectTimeout is 5000 ms and ReconnectDelay is 1000 ms between connection attempts.
        client = new NetManager(listener, null)
        {
            AutoRecycle = true,
            DisconnectTimeout = 5*1000, 
            ReconnectDelay = 1000
        };
        client.Start();
        logger.Info("Started on {LocalPort}", client.LocalPort);
    }

    public void Poll(int maxEvents)
    {
        client!.PollEvents();
    }

    public void Stop()
    {
        if (client == null)
        {
            logger.Warn("Client already stopped"); 
            return;
        }
        client.Stop();
        logger.Info("Stopped for: local port: {LocalPort}", client?.LocalPort);
        client = null;
    }

    public INetClientController Connect(ConnectionInfo ci)
    {
        if (peer != null)
        {
            // let's drop the connection and first try to establish a new one
            logger.Warn("Reconnecting live connection. Local port: {LocalPort} Endpoint: {EndPoint}", 
                peer.NetManager.LocalPort, peer?.Address);
            peer.Disconnect();
            // Clearing Tag unlinks the old controller from the dropped peer.
            peer.Tag = null;
            peer = null;
        }
        
        peer = client!.Connect(IpUtils.ParseIPEndPoint(ci.Endpoint, DefaultPort), ConnectionKey);
        
        var controller = new BasicUdpClientController(peer);
        // Stored on the peer so code that holds only the NetPeer can reach its controller.
        peer.Tag = controller;
        
        logger.Info("Starting connection from {LocalPort} to {Endpoint}:{Port}", 
            client.LocalPort, ci.Endpoint, DefaultPort);
        return controller;
    }

    public INetClientController? GetClientController()
    {
        // Returns null before Start, after Stop, or while no peer is connected.
        if (client == null || client.ConnectedPeersCount <= 0)
        {
            return null;
        }
        
        return client.FirstPeer.GetController();
    }
}
