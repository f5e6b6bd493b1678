/*
 * FTP change dialog payload holding the old and new values and two flags, compared by value across
 * all four fields.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class NewFtpDialogData : IDialogData, IEquatable<NewFtpDialogData>
    {
        [JsonPropertyName("oldFTP")]
        public double OldFTP { get; set; }

        [JsonPropertyName("newFTP")]
        public double NewFTP { get; set; }

        [JsonPropertyName("autoFTP")]
        public bool AutoFTP { get; set; }

        [JsonPropertyName("testFTP")]
        public bool TestFTP { get; set; }

        #region IEquatable<NewFtpDialogData?>

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((NewFtpDialogData)obj);
        }

        public bool Equals(NewFtpDialogData? other)
        {
            // A null other makes other?.OldFTP a null double?, so the first comparison is false
            // and the rest never dereference other.
            return OldFTP == other?.OldFTP
                   && NewFTP == other.NewFTP
                   && AutoFTP == other.AutoFTP
                   && TestFTP == other.TestFTP;
        }

        /// <summary>
        /// Hashes the same four fields that Equals compares, so equal instances hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();

            hashCode.Add(OldFTP);
            hashCode.Add(NewFTP);
            hashCode.Add(AutoFTP);
            hashCode.Add(TestFTP);

            return hashCode.ToHashCode();
        }

        #endregion
    }
}
