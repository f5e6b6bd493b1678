/*
 * Read-only message reporting whether joining a chat room succeeded, set once in the constructor.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatRoomJoinedMessage
    {
        public bool Success { get; }
        
        public ChatRoomJoinedMessage(bool success)
        {
            Success = success;
        }
    }
}
