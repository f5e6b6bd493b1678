/*
 * Lists the messaging platforms that an update event can refer to.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated
{
    public enum MessagingPlatformType
    {
        Unknown,
        ClubChat,
        ClubFeed,
        CommunityFeed,
    }
}
