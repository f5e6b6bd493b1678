using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    /// <summary>
    /// The virtual gear the rider is in, out of the gears there are.
    /// </summary>
    public class AppVirtualGearData : IEquatable<AppVirtualGearData>
    {
        [JsonPropertyName("currentGearIndex")]
        public int CurrentGearIndex { get; set; }

        [JsonPropertyName("maxGearIndex")]
        public int MaxGearIndex { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((AppVirtualGearData)obj);
        }

        public bool Equals(AppVirtualGearData other)
        {
            return other != null && CurrentGearIndex == other.CurrentGearIndex && MaxGearIndex == other.MaxGearIndex;
        }

        public override int GetHashCode() => HashCode.Combine(CurrentGearIndex, MaxGearIndex);
    }
}
