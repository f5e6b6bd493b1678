/*
 * Progress counter pair for the ride-next dialog, holding the current value and the target, with
 * value equality over both.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RideNextDialogProgressData : IEquatable<RideNextDialogProgressData>
    {
        [JsonPropertyName("current")]
        public int Current { get; set; }

        [JsonPropertyName("target")]
        public int Target { get; set; }

        #region IEquatable<RideNextDialogProgressData>

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((RideNextDialogProgressData)obj);
        }

        public bool Equals(RideNextDialogProgressData? other)
        {
            // Example: current 2 with target 5 equals another 2 of 5, but not 3 of 5 and not null.
            return other != null
                   && Current == other.Current
                   && Target == other.Target;
        }

        public override int GetHashCode()
        {
            // HashCode.Combine over the same two ints keeps equal instances hashing alike.
            return HashCode.Combine(Current, Target);
        }

        #endregion
    }
}
