/*
 * Group notification state, with New set to 0 and Viewed to 1.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
    public enum GroupNotificationType
    {
        New = 0,
        Viewed = 1
    }
}
