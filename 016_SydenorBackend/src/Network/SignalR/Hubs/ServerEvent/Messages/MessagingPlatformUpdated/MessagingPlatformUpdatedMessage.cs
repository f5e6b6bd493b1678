/*
 * Converts the raw MessagingPlatformUpdated payload into typed form: the platform and event type
 * strings become enums, and the three ids are copied unchanged.
 */
using JetBrains.Annotations;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated
{
    public class MessagingPlatformUpdatedMessage
    {
        public MessagingPlatformType Platform { get; set; }
        public MessagingPlatformEventType EventType { get; set; }
        public string SocialGroupId { get; set; }
        public string MessageId { get; set; }
        public string ParentId { get; set; }

        /// <summary>
        /// Neither enum conversion throws, so unexpected strings cannot stop construction; a null
        /// data object still throws NullReferenceException.
        /// </summary>
        public MessagingPlatformUpdatedMessage(MessagingPlatformUpdatedMessageData data)
        {
            Platform = GetMessagingPlatformType(data.Platform);
            EventType = GetMessagingPlatformEventType(data.EventType);

            SocialGroupId = data.SocialGroupId;
            MessageId = data.MessageId;
            ParentId = data.ParentId;
        }

        /// <summary>
        /// Matches exact, case-sensitive upper-case names, e.g. "CLUB_MESSAGEBOARD" gives ClubChat.
        /// Anything else, including a lower-case spelling or null, falls to Unknown, because
        /// [NotNull] is only an analysis hint and is not enforced.
        /// </summary>
        private MessagingPlatformType GetMessagingPlatformType([NotNull] string platform) =>
            platform switch
            {
                "CLUB_MESSAGEBOARD" => MessagingPlatformType.ClubChat,
                "CLUB_FEED" => MessagingPlatformType.ClubFeed,
                "COMMUNITY_FEED" => MessagingPlatformType.CommunityFeed,
                _ => MessagingPlatformType.Unknown
            };

        /// <summary>
        /// Follows the same rules as the platform mapping. "LAST_READ_UPSERTED" maps to
        /// MessagesViewed, while every other name maps to the member spelled with the same words.
        /// </summary>
        private MessagingPlatformEventType GetMessagingPlatformEventType([NotNull] string eventType) =>
            eventType switch
            {
                "LAST_READ_UPSERTED" => MessagingPlatformEventType.MessagesViewed,
                "POST_CREATED" => MessagingPlatformEventType.PostCreated,
                "COMMENT_CREATED" => MessagingPlatformEventType.CommentCreated,
                "POST_DELETED" => MessagingPlatformEventType.PostDeleted,
                "COMMENT_DELETED" => MessagingPlatformEventType.CommentDeleted,
                "POST_RESTORED" => MessagingPlatformEventType.PostRestored,
                "COMMENT_RESTORED" => MessagingPlatformEventType.CommentRestored,
                "POST_PINNED" => MessagingPlatformEventType.PostPinned,
                "POST_UNPINNED" => MessagingPlatformEventType.PostUnpinned,
                _ => MessagingPlatformEventType.Unknown
            };
    }
}
