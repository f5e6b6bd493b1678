/*
 * Client's effort-rating answer: a nullable rating and a flag, read from perceivedEffort and
 * doNotShowAgain.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RatePerceivedEffortDialogActionData : IDialogActionData
    {
        [JsonPropertyName("perceivedEffort")]
        public int? PerceivedEffort { get; set; }

        [JsonPropertyName("doNotShowAgain")]
        public bool DoNotShowAgain { get; set; }
    }
}
