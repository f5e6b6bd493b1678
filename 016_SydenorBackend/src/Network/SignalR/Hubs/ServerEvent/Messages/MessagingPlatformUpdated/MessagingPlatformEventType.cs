/*
 * Lists messaging platform event kinds. The values are fixed explicitly from 0 to 9, so they stay
 * stable if members are reordered.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated
{
    public enum MessagingPlatformEventType
    {
        Unknown = 0,
        MessagesViewed = 1,
        PostCreated = 2,
        CommentCreated = 3,
        PostDeleted = 4,
        CommentDeleted = 5,
        PostRestored = 6,
        CommentRestored = 7,
        PostPinned = 8,
        PostUnpinned = 9,
    }
}
