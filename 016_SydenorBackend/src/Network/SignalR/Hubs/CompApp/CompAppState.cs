/*
 * Lists the connection states tracked for the companion app.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
    public enum CompAppState
    {
        Unknown,
        Connected,
        Disconnected
    }
}
