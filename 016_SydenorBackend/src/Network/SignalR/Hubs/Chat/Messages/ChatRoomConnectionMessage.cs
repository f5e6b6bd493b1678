/*
 * Read-only message reporting whether the chat room connection is established.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatRoomConnectionMessage
    {
        public bool IsConnected { get; }
        
        public ChatRoomConnectionMessage(bool isConnected)
        {
            IsConnected = isConnected;
        }
    }
}
