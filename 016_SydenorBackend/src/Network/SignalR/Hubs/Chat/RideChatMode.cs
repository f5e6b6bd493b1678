/*
 * Lists the roles a user can take in a ride chat.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat
{
    public enum RideChatMode
    {
        Unknown,
        RouteRider,
        WorkoutRider,
        Spectator
    }
}
