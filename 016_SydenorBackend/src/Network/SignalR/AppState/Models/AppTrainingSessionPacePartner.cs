using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    /// <summary>
    /// One pace partner offered in the session.
    /// </summary>
    public class AppTrainingSessionPacePartner : IEquatable<AppTrainingSessionPacePartner>
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("wkg")]
        public float Wkg { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((AppTrainingSessionPacePartner)obj);
        }

        public bool Equals(AppTrainingSessionPacePartner other)
        {
            return other != null && Id == other.Id && Wkg.Equals(other.Wkg) && Name == other.Name;
        }

        public override int GetHashCode() => HashCode.Combine(Id, Wkg, Name);
    }
}
