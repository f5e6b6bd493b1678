// Stand-in for BestHTTP.SignalRCore.ConnectionStates (BestHTTP): the states of a hub connection.
namespace BestHTTP.SignalRCore
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Redirected,
        Reconnecting,
        Connected,
        CloseInitiated,
        Closed,
    }
}
