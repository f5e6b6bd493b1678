/*
 * Ride-next dialog payload with title, icon, mode, ordered items and optional progress, compared
 * by value with items matched as sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RideNextDialogData : IDialogData, IEquatable<RideNextDialogData>
    {
        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("iconUrl")]
        public string IconUrl { get; set; }

        /// <summary>
        /// Mode is written under the mode key in whatever form the serializer options give enums.
        /// </summary>
        [JsonPropertyName("mode")]
        public RideNextMode Mode { get; set; }

        [JsonPropertyName("items")]
        public IEnumerable<RideNextDialogDataItem> Items { get; set; } = Enumerable.Empty<RideNextDialogDataItem>();

        [JsonPropertyName("progress")]
        public RideNextDialogProgressData? Progress { get; set; }

        #region IEquatable<RideNextDialogData?>

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((RideNextDialogData)obj);
        }

        public bool Equals(RideNextDialogData? other)
        {
            // Items are compared element by element through NullableSequenceEqual, and Progress
            // through static object.Equals, so two null progress values are equal.
            return other != null
                   && Title == other.Title
                   && IconUrl == other.IconUrl
                   && Mode == other.Mode
                   && Items.NullableSequenceEqual(other.Items)
                   && Equals(Progress, other.Progress)
                ;
        }

        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();

            hashCode.Add(Title);
            hashCode.Add(IconUrl);
            hashCode.Add(Mode);
            hashCode.Add(Items);
            hashCode.Add(Progress);

            return hashCode.ToHashCode();
        }

        #endregion
    }
}
