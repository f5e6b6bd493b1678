/*
 * Read-only message carrying the SignalR state after the chat hub's connection state changes.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatHubConnectionStateChangedMessage
    {
        public SignalRStateType State { get; }
        public ChatHubConnectionStateChangedMessage(SignalRStateType state)
        {
            State = state;
        }
    }
}
