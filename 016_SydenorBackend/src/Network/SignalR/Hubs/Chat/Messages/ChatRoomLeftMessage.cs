/*
 * Read-only message reporting whether leaving a chat room succeeded, set once in the constructor.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatRoomLeftMessage
    {
        public bool Success { get; }
        
        public ChatRoomLeftMessage(bool success)
        {
            Success = success;
        }
    }
}
