using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// Already localized title and message of a generic dialog.
    /// </summary>
    public class GenericDialogContentData : IEquatable<GenericDialogContentData>
    {
        [JsonPropertyName("title")]
        public string? Title { get; set; }

        [JsonPropertyName("message")]
        public string? Message { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((GenericDialogContentData)obj);
        }

        public bool Equals(GenericDialogContentData? other)
        {
            return other != null && Title == other.Title && Message == other.Message;
        }

        public override int GetHashCode() => HashCode.Combine(Title, Message);
    }
}
