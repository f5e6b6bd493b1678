/*
 * A dialog shown during a training session, made of a dialog type and a data payload of the
 * IDialogData type, with value equality over both.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class AppTrainingSessionDialogData: IEquatable<AppTrainingSessionDialogData>
    {
        [JsonPropertyName("type")] 
        public AppTrainingSessionDialogType Type { get; set; }

        [JsonPropertyName("data")] 
        public IDialogData Data { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((AppTrainingSessionDialogData) obj);
        }

        /// <summary>
        /// The static object.Equals used for Data returns true for two nulls and false for a single
        /// null, and otherwise defers to the payload's own Equals.
        /// </summary>
        public bool Equals(AppTrainingSessionDialogData other)
        {
            return Type == other.Type &&
                   Equals(Data, other.Data)
                ;
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.Add(Type);
            // Data adds whatever hash its runtime type provides, so equal payloads need matching
            // hashes for this to stay consistent with Equals.
            hashCode.Add(Data);
            return hashCode.ToHashCode();
        }
    }
}
