/*
 * Receives connection events and server messages, with one method per message kind. The two
 * OnDisconnected overloads separate a plain reason from a server refusal message. The route
 * implementation translates that refusal message into a reason.
 */
using LiteNetLib;
using LiteNetLib.Utils;
using MPCommon.Messages;
using MPCommon.Model;

namespace MPCommon.Clients
{
    /// <summary>
    /// Represents handler logic due to server messages
    /// </summary>
    public interface IMultiplayerMessageHandler
    {
        void OnConnected(INetClientController clientController);
        void OnDisconnected(DisconnectedReasonType disconnectedReason);
        void OnDisconnected(INetClientController clientController, ConnectRefusedMessage refusedMessage);
        void OnRidersInfo(INetClientController clientController, RidersInfoMessage msg);
        void OnRidersRuntimeData(INetClientController clientController, RidersRuntimeDataMessage msg);
        void OnSplitResults(INetClientController clientController, SplitResultsMessage deserializeBody);

        /// <summary>
        /// Request to send rider info
        /// </summary>
        void OnRiderInfoRequest(INetClientController clientController);
    }
}
