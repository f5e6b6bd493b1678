/*
 * Payload for a flash-message send action, serialized with the message text under the JSON key
 * message.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Action
{
    public class FlashMessageSendActionData : ISendActionData
    {
        [JsonPropertyName("message")]
        public string Message { get; set; }

        public FlashMessageSendActionData(string message)
        {
            Message = message;
        }
    }
}
