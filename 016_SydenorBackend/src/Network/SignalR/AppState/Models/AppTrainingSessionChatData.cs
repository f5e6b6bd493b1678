/*
 * Holds the chat room id and the user's ride chat mode for a training session, with value equality
 * over both fields.
 */
namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    using System;
    using System.Text.Json.Serialization;
    using Sydenor.Backend.Network.SignalR.Hubs.Chat;

    public class AppTrainingSessionChatData : IEquatable<AppTrainingSessionChatData>
    {
        public AppTrainingSessionChatData()
        {
        }

        public AppTrainingSessionChatData(string roomId, RideChatMode userType)
        {
            this.RoomId = roomId;
            this.UserType = userType;
        }

        [JsonPropertyName("roomId")]
        public string? RoomId { get; set; }

        [JsonPropertyName("userType")]
        public RideChatMode UserType { get; set; }
    
        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The same reference returns true before any field comparison.
            if (this == obj)
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a derived type never equals
            // a base instance here.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            
            return this.Equals((AppTrainingSessionChatData) obj);
        }

        public bool Equals(AppTrainingSessionChatData? other)
        {
            return other != null && this.RoomId == other.RoomId && this.UserType == other.UserType;
        }

        /// <summary>
        /// Hashes the same two fields that Equals compares; HashCode.Add accepts a null RoomId.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(this.RoomId);
            hash.Add(this.UserType);
            
            return hash.ToHashCode();
        }
    }
}
