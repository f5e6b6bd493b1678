/*
 * Connection states; Initial is 0 and so the default.
 */
namespace Sydenor.Backend.Network.SignalR
{
    public enum SignalRStateType
    {
        Initial,
        Authenticating,
        Negotiating,
        Redirected,
        Reconnecting,
        Connected,
        CloseInitiated,
        Closed
    }
}
