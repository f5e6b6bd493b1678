/*
 * Client's ride-next choice, given as the index of the selected item under selectedItemIndex.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class RideNextDialogActionData : IDialogActionData
    {
        [JsonPropertyName("selectedItemIndex")]
        public int SelectedItemIndex { get; set; }
    }
}
