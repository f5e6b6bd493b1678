using MPCommon.Buffer;
using MPCommon.Messages;

namespace MPCommon.Clients
{
    /// <summary>
    /// Represents single netrouter connection
    /// </summary>
    public interface INetClientController
    {
        /// <summary>
        /// The local address of this connection, used for logging.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Represents timouts of sending <see cref="RiderInfoMessage"/>: <see cref="TimeOutDecision.IsTimeOut"/> -> true, if message should be sent to server
        /// </summary>
        TimeOutDecision SendRiderInfoTimeout { get; }

        /// <summary>
        /// Is there any connection to the server
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Latency in [ms]
        /// </summary>
        int Latency { get; }
        uint LocalPort { get; }
        /// <summary>
        /// The peer id assigned to this connection.
        /// </summary>
        int PeerId { get; }

        /// <summary>
        /// MaximumTransmissionUnit - Smallest package size
        /// </summary>
        int Mtu { get; }

        /// <summary>
        /// Every send takes the serializer and the protocol version, so messages are written in the
        /// format the server expects.
        /// </summary>
        void SendConnectionRequest(MPNetSerializer serializer, ConnectRequestMessage msg, uint protocolVersion);
        void Disconnect();
        void SendRidersInfoRequest(MPNetSerializer serializer, RidersInfoRequestMessage reqMsg, uint protocolVersion);
        
        /// <summary>
        /// Should take 1 packet
        /// </summary>
        void SendSplitResult(MPNetSerializer serializer, SplitResultsMessage splitResultsMessage, uint protocolVersion);
        
        /// <summary>
        /// Shoud take 1 packet
        /// </summary>
        void SendSplitResultRequest(MPNetSerializer serializer, SplitResultsRequestMesage msg, uint protocolVersion);
        void SendKudos(MPNetSerializer serializer, KudosDataMessage msg, uint protocolVersion);

        void SendRuntimeData(MPNetSerializer serializer, RidersRuntimeDataMessage msg, uint protocolVersion);

        /// <summary>
        /// Ordered selects ordered delivery for this rider info.
        /// </summary>
        void SendRiderInfo(MPNetSerializer serializer, RiderInfoMessage msg, bool ordered, uint protocolVersion); 
    }
}
