/*
 * Rating dialog payload used by both the route and workout rating dialogs, compared by value over
 * the favourite flag, the sent flag and the rating.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RatingDialogData : IDialogData, IEquatable<RatingDialogData>
    {
        [JsonPropertyName("isFavourite")]
        public bool IsFavourite { get; set; }

        [JsonPropertyName("ratingSent")]
        public bool RatingSent { get; set; }

        [JsonPropertyName("userRating")]
        public double UserRating { get; set; }

        #region IEquatable<RatingDialogData>

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((RatingDialogData)obj);
        }

        public bool Equals(RatingDialogData? other)
        {
            // UserRating uses double ==, so values must match exactly: 4.0 equals 4.0, but 3.9999
            // does not equal 4.0.
            return other != null
                && IsFavourite == other.IsFavourite
                && RatingSent == other.RatingSent
                && UserRating == other.UserRating;
        }

        /// <summary>
        /// Hashes the three fields Equals compares, keeping equal instances in one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();

            hashCode.Add(IsFavourite);
            hashCode.Add(RatingSent);
            hashCode.Add(UserRating);

            return hashCode.ToHashCode();
        }

        #endregion
    }
}
