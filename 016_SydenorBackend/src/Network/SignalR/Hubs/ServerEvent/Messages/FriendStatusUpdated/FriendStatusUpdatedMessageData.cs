/*
 * Friend-status payload as System.Text.Json binds it; the uid key is spelled friendFirebaseUID,
 * with an upper-case UID, unlike the property name.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated
{
    public class FriendStatusUpdatedMessageData
    {
        [JsonPropertyName("friendFirebaseUID")]
        public string FriendFirebaseUid { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("entityId")]
        public string EntityId { get; set; }
    }
}
