using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// One button of a generic dialog; the app answers with its id (GenericDialogActionData).
    /// </summary>
    public class GenericDialogButtonData : IEquatable<GenericDialogButtonData>
    {
        [JsonPropertyName("buttonId")]
        public string? ButtonId { get; set; }

        [JsonPropertyName("label")]
        public string? Label { get; set; }

        [JsonPropertyName("style")]
        public string? Style { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((GenericDialogButtonData)obj);
        }

        public bool Equals(GenericDialogButtonData? other)
        {
            return other != null && ButtonId == other.ButtonId && Label == other.Label && Style == other.Style;
        }

        public override int GetHashCode() => HashCode.Combine(ButtonId, Label, Style);
    }
}
