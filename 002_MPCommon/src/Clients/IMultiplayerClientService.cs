using MPCommon.Buffer;
using MPCommon.Messages;
using MPCommon.Model;

namespace MPCommon.Clients
{
    /// <summary>
    /// Represents sending client packages
    /// </summary>
    public interface IMultiplayerClientService
    {
        /// <summary>
        /// The sending side of the client. Every call goes through the given controller.
        /// </summary>
        void SendSplits(INetClientController netClientController);
        void SendConnect(INetClientController netClientController);
        void SendRiderInfo(INetClientController netClientController, bool ordered = false);
        void SendRidersInfoRequest(INetClientController clientController, RidersInfoRequestMessage reqMsg);
        void SendKudos(INetClientController getClientController, KudosType kudosType);
        void SendRiderRuntimeData(INetClientController clientController);
        /// <summary>
        /// Unlike SendRiderInfo, this sends the given message itself.
        /// </summary>
        void SendRiderInfoNow(INetClientController clientController, RiderInfoMessage msg, bool ordered);

        /// <summary>
        /// Creates new instance of message<br/>
        /// Use to create reusable messages over time
        /// </summary>
        /// <typeparam name="T">The message of type <see cref="IMPNetSerializable"/></typeparam>
        T CreateMessage<T>() where T : new();

        /// <summary>
        /// In watch mode the client does not send its own rider info on connect.
        /// </summary>
        bool IsWatchMode { get; }
        /// <summary>
        /// Records the reason for a disconnect.
        /// </summary>
        void SetDisconnected(DisconnectedReasonType reasonType);
    }
}
