/*
 * Immutable event data pairing the new connection state with a disconnection reason, both fixed by
 * the constructor and read-only afterwards.
 */
using System;

namespace MPCommon.Model
{
    public class ConnectionStateChangeEventArgs : EventArgs
    {
        public ConnectionStateChangeEventArgs(ConnectionStateType connectionState, DisconnectedReasonType disconnectedReason)
        {
            ConnectionState = connectionState;
            DisconnectedReason = disconnectedReason;
        }

        public ConnectionStateType ConnectionState { get; }
        public DisconnectedReasonType DisconnectedReason { get; }
    }
}
