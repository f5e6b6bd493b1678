using LiteNetLib;
using MPCommon.Clients;
using MPCommon.Model;

namespace MPCommon
{
    /// <summary>
    /// Helpers between LiteNetLib's peers and reasons and the client's own types.
    /// </summary>
    public static class LiteNetLibUtils
    {
        /// <summary>
        /// Latency in ms (half of the round trip), 0 without a peer.
        /// </summary>
        public static int GetLatency(NetPeer peer) => peer?.Ping ?? 0;

        /// <summary>
        /// The controller that the layer manager stored in the peer's Tag on connect.
        /// </summary>
        public static INetClientController GetController(this NetPeer peer) => peer?.Tag as INetClientController;

        /// <summary>
        /// Maps a LiteNetLib disconnect to the client's reason. A lost or closed connection is a
        /// network drop, after which the client reconnects.
        /// </summary>
        public static DisconnectedReasonType ToReason(this DisconnectReason reason)
        {
            switch (reason)
            {
                case DisconnectReason.DisconnectPeerCalled:
                    return DisconnectedReasonType.ByClient;
                case DisconnectReason.ConnectionRejected:
                    return DisconnectedReasonType.ConnectionRejected;
                case DisconnectReason.InvalidProtocol:
                    return DisconnectedReasonType.ServerRefusedOldClient;
                default:
                    return DisconnectedReasonType.ByNetwork;
            }
        }

        /// <summary>
        /// LiteNetLib's own header in front of the payload for the given delivery method.
        /// </summary>
        public static int UdpHeaderSize(this DeliveryMethod deliveryMethod) =>
            deliveryMethod == DeliveryMethod.Unreliable ? NetConstants.HeaderSize : NetConstants.ChanneledHeaderSize;
    }
}
