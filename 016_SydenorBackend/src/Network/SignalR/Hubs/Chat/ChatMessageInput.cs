/*
 * The outgoing payload for the SendMessage call, which pairs the target room id with the text
 * content.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat
{
    [Serializable]
    public class ChatMessageInput
    {
        [JsonPropertyName("roomId")]
        public string RoomId;
        
        [JsonPropertyName("content")]
        public string Content;
    }
}
