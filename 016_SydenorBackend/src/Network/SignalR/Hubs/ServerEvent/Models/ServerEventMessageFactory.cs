/*
 * Maps deserialized server payloads to the message objects that ServerEventHub publishes. Entity
 * updates are chosen by their Name string, and the friend-status and messaging-platform payloads
 * are each wrapped one to one.
 */
using System;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models
{
    public static class ServerEventMessageFactory
    {
        /// <summary>
        /// Returns null for names that are recognised but not forwarded, and the hub skips
        /// publishing those. A null name throws ArgumentNullException and any other unlisted name
        /// throws ArgumentException; the hub catches and logs both.
        /// </summary>
        public static IServerEventMessage CreateMessage(EntityUpdateMessageData message)
        {
            var name = message.Name;

            // Both activity names build ActivityCreatedMessage, and the two messageboard names
            // build the same type, differing only in GroupNotificationType New or Viewed. The null
            // case matches even though it comes after the constants, since a null string matches
            // none of them; nameof yields "Name".
            return name switch
            {
                "activity-completed" or "activity-created" => new ActivityCreatedMessage(message),
                "challenge-joined" => new ChallengeJoinedMessage(message),
                "subscription-initialized" => new SubscriptionInitializedMessage(message),
                "notification-created" => new NotificationCreatedMessage(message),
                "club-messageboard-new-notification" => new ClubMessageboardNotificationMessageData(message, GroupNotificationType.New),
                "club-messageboard-read-notifications" => new ClubMessageboardNotificationMessageData(message, GroupNotificationType.Viewed),
                "club-feed-new-notification"
                    or "club-feed-read-notifications"
                    or "community-feed-new-notification"
                    or "community-feed-read-notifications" => null,
                "reward-granted" or "club-challenge-locking-completion-changed" or "club-challenge-item-changed" or "club-achievable-unlocked" => null,
                "invitation-state-changed" or "invitation-created" => null,
                null => throw new ArgumentNullException(nameof(message.Name)),
                _ => throw new ArgumentException("Unsupported value of parameter Name. Value [" + message.Name + "] not supported")
            };
        }

        public static FriendStatusUpdatedMessage CreateMessage(FriendStatusUpdatedMessageData message)
        {
            return new FriendStatusUpdatedMessage(message);
        }

        public static MessagingPlatformUpdatedMessage CreateMessage(MessagingPlatformUpdatedMessageData message)
        {
            return new MessagingPlatformUpdatedMessage(message);
        }
    }
}
