/*
 * Holds the client's connection state and the reason for the last disconnect, and raises
 * ConnectionStateChanged after each real change. Setting the current state again, or setting the
 * same disconnect reason while already disconnected, raises no event. Any state other than
 * Disconnected resets the reason to None, so a reason is kept only while disconnected. Equality
 * and the hash code use just the state and the reason.
 */
using System;
using MPCommon.Messages;
using MPCommon.Model;

namespace MPCommon.Clients.Basic;

public class BasicStateContainer: IMultiplayerStateContainer
{
    public ConnectionStateType State { get; private set; } = ConnectionStateType.Disconnected;
    public DisconnectedReasonType DisconnectedReason { get; private set; }

    public event EventHandler<ConnectionStateChangeEventArgs>? ConnectionStateChanged;
    
    public void SetNewConnectionState(ConnectionStateType newState)
    {
        // Returning early means repeated calls with the current state stay silent.
        if(State == newState) return;
        State = newState;
        if(newState != ConnectionStateType.Disconnected)
            DisconnectedReason = DisconnectedReasonType.None;
        OnStateChanged();
    }
    
    public void SetDisconnectionState(DisconnectedReasonType reason)
    {
        // While already disconnected, a different reason still updates the state and fires an
        // event.
        if(State == ConnectionStateType.Disconnected && DisconnectedReason == reason) return;
        State = ConnectionStateType.Disconnected;
        DisconnectedReason = reason;
        OnStateChanged();
    }

    /// <summary>
    /// True only when disconnected for a reason that IsReconnectReason rejects.
    /// </summary>
    public bool IsTotalDisconnected => State == ConnectionStateType.Disconnected
                                       && !DisconnectedReason.IsReconnectReason();

    public bool IsConnected => State == ConnectionStateType.Connected;
    
    private void OnStateChanged() => ConnectionStateChanged?.Invoke(this, 
        new ConnectionStateChangeEventArgs(State, DisconnectedReason));

    private bool Equals(BasicStateContainer other)
    {
        return State == other.State && DisconnectedReason == other.DisconnectedReason;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((BasicStateContainer)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Multiplying State by 397 before the XOR mixes both fields into the hash; unchecked
            // lets the product wrap instead of throwing in a checked build.
            return ((int)State * 397) ^ (int)DisconnectedReason;
        }
    }
}
