using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class PersonalRecordDialogData : IDialogData, IEquatable<PersonalRecordDialogData>
    {
        [JsonPropertyName("personalRecordQty")]
        public int PersonalRecordQty { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((PersonalRecordDialogData)obj);
        }

        public bool Equals(PersonalRecordDialogData? other)
        {
            return other != null && PersonalRecordQty == other.PersonalRecordQty;
        }

        public override int GetHashCode() => PersonalRecordQty.GetHashCode();
    }
}
