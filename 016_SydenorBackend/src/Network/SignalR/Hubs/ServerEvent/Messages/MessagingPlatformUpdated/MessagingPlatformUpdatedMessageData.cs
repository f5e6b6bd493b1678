/*
 * Holds the MessagingPlatformUpdated payload as System.Text.Json binds it, with JsonPropertyName
 * mapping the camel-case keys; platform and event type stay raw strings for
 * MessagingPlatformUpdatedMessage to map.
 */
using System.Text.Json.Serialization;
using JetBrains.Annotations;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated
{
    [UsedImplicitly]
    public class MessagingPlatformUpdatedMessageData
    {
        [JsonPropertyName("platform")]
        public string Platform { get; set; }

        [JsonPropertyName("eventType")]
        public string EventType { get; set; }

        [JsonPropertyName("messageId")]
        public string MessageId { get; set; }

        [JsonPropertyName("parentId")]
        public string ParentId { get; set; }

        [JsonPropertyName("socialGroupId")]
        public string SocialGroupId { get; set; }
    }
}
