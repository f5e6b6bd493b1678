/*
 * Read-only message wrapping a single new chat post, stored as the reference passed in.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatNewPostMessage
    {
        public ChatMessage Post { get; }
        
        public ChatNewPostMessage(ChatMessage message)
        {
            Post = message;
        }
    }
}
