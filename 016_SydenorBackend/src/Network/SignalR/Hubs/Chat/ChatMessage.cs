/*
 * An incoming chat post, used for MessageReceived and for each item of HistoryReceived. Its fields
 * carry System.Text.Json camelCase names, UserType reads as RideChatMode and Timestamp as
 * DateTimeOffset.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat
{
    [Serializable]
    public class ChatMessage
    {
        [JsonPropertyName("firebaseUid")]
        public string FirebaseUid;
        
        [JsonPropertyName("roomId")]
        public string RoomId;
        
        [JsonPropertyName("userType")]
        public RideChatMode UserType;
        
        [JsonPropertyName("content")]
        public string Content;
        
        [JsonPropertyName("timestamp")]
        public DateTimeOffset Timestamp;
        
        [JsonPropertyName("username")]
        public string Username;
    }
}
