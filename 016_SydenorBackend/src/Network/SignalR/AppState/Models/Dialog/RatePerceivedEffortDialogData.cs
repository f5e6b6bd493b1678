/*
 * Perceived-effort dialog payload with value equality over its nullable rating and its flag.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RatePerceivedEffortDialogData : IDialogData, IEquatable<RatePerceivedEffortDialogData>
    {
        [JsonPropertyName("perceivedEffort")]
        public int? PerceivedEffort { get; set; }

        [JsonPropertyName("doNotShowAgain")]
        public bool DoNotShowAgain { get; set; }

        #region IEquatable<RatePerceivedEffortDialogData>

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((RatePerceivedEffortDialogData)obj);
        }

        public bool Equals(RatePerceivedEffortDialogData? other)
        {
            // Nullable ints compare equal when both are null or both hold the same number, so an
            // unrated dialog equals another unrated one.
            return other != null
                   && PerceivedEffort == other.PerceivedEffort
                   && DoNotShowAgain == other.DoNotShowAgain;
        }

        /// <summary>
        /// Hashes exactly the fields Equals uses, so equal instances land in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();

            hashCode.Add(PerceivedEffort);
            hashCode.Add(DoNotShowAgain);

            return hashCode.ToHashCode();
        }

        #endregion
    }
}
