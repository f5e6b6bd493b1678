/*
 * Shape of the JSON a client sends to enter a chat room: room id, user type, username and optional
 * history limits, with JsonPropertyName fixing each camelCase key.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat
{
    [Serializable]
    public class ChatRoomInput
    {
        [JsonPropertyName("id")]
        public string Id;

        [JsonPropertyName("userType")]
        public byte UserType;

        [JsonPropertyName("username")]
        public string Username;

        [JsonPropertyName("historyOptions")]
        public ChatHistoryOptions HistoryOptions;
    }
    
    [Serializable]
    public class ChatHistoryOptions
    {
        /// <summary>
        /// Both history limits are nullable, so either can be absent from the JSON.
        /// </summary>
        [JsonPropertyName("maxMessages")]
        public int? MaxMessages;
        
        [JsonPropertyName("oldestTimestamp")]
        public DateTimeOffset? OldestTimestamp;
    }
}
