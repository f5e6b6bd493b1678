/*
 * Describes the app state that is compared and sent to clients: a state kind plus an optional
 * dialog, both written under fixed JSON names. Two instances count as equal when State and Dialog
 * both match, and the hash mixes the same two values.
 */
using Sydenor.
    Backend.Network.SignalR.AppState.Models.Dialog;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;

    public class AppStateData : IAppState
    {
        /// <summary>
        /// Gets or sets a value indicating the state of the application.
        /// </summary>
        [JsonPropertyName("state")]
        public AppStateType State { get; set; } = AppStateType.NoRide;

        [JsonPropertyName("dialog")]
        [JsonConverter(typeof(AppTrainingSessionDialogDataConverter))]
        public AppTrainingSessionDialogData? Dialog { get; set; } = new AppTrainingSessionDialogData();

        public override bool Equals(object? obj)
        {
            return obj is AppStateData second &&
                   this.State == second.State &&
                   EqualityComparer<AppTrainingSessionDialogData?>.Default.Equals(this.Dialog, second.Dialog);
        }

        /// <summary>
        /// Mixes the same two values that Equals compares, so equal objects give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1745100343;
            hashCode = hashCode * -1521134295 + this.State.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<AppTrainingSessionDialogData?>.Default.GetHashCode(this.Dialog);
            return hashCode;
        }
    }
}
