/*
 * Holds the client's connection state and last disconnect reason. It offers a setter for each and
 * raises an event when the state changes.
 */
using MPCommon.Model;
using System;

namespace MPCommon.Clients
{
    public interface IMultiplayerStateContainer
    {
        event EventHandler<ConnectionStateChangeEventArgs> ConnectionStateChanged;
        ConnectionStateType State { get; }
        DisconnectedReasonType DisconnectedReason { get; }

        void SetNewConnectionState(ConnectionStateType newState);
        void SetDisconnectionState(DisconnectedReasonType reason);
        bool IsTotalDisconnected { get; }
        bool IsConnected { get; }
    }
}
