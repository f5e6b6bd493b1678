using System;
using System.Text.Json.Serialization;
using Sydenor.Backend.Common.Enums;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// One route or workout offered in the ride-next dialog, with the button it is shown with.
    /// </summary>
    public class RideNextDialogDataItem : IEquatable<RideNextDialogDataItem>
    {
        [JsonPropertyName("id")]
        public string? Id { get; set; }

        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("thumbnail")]
        public string? Thumbnail { get; set; }

        [JsonPropertyName("type")]
        public EntityType Type { get; set; }

        [JsonPropertyName("button")]
        public RideNextDialogButtonDataType Button { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((RideNextDialogDataItem)obj);
        }

        public bool Equals(RideNextDialogDataItem? other)
        {
            return other != null
                   && Id == other.Id
                   && Name == other.Name
                   && Thumbnail == other.Thumbnail
                   && Type == other.Type
                   && Button == other.Button;
        }

        public override int GetHashCode() => HashCode.Combine(Id, Name, Thumbnail, Type, Button);
    }
}
