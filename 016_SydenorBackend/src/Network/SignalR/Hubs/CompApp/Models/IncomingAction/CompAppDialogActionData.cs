using System.Text.Json.Serialization;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{

    /// <summary>
    /// Deserialized through a custom converter, because Data is an interface and the concrete
    /// payload type depends on the dialog type and action.
    /// </summary>
    [JsonConverter(typeof(CompAppDialogActionDataConverter))]
    public class CompAppDialogActionData
    {
        /// <summary>
        /// Type of the dialog in the app
        /// </summary>
        [JsonPropertyName("type")]
        public AppTrainingSessionDialogType Type { get; set; }

        /// <summary>
        /// Type of the action on the dialog
        /// </summary>
        [JsonPropertyName("action")]
        public CompAppDialogActionType Action { get; set; }
        
        /// <summary>
        /// Data required by the action of the dialog
        /// </summary>
        [JsonPropertyName("data")]
        public IDialogActionData Data { get; set; }
    }
}
