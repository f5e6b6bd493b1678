/*
 * Client's answer to a generic dialog, naming which dialog and which button as optional strings
 * under dialogId and buttonId.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class GenericDialogActionData : IDialogActionData
    {
        [JsonPropertyName("dialogId")]
        public string? DialogId { get; set; }

        [JsonPropertyName("buttonId")]
        public string? ButtonId { get; set; }
    }
}
