/*
 * Read-only message wrapping a sequence of earlier chat posts, kept as passed in rather than
 * copied.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatPreviousPostsMessage
    {
        public IEnumerable<ChatMessage> Posts { get; }
        
        public ChatPreviousPostsMessage(IEnumerable<ChatMessage> message)
        {
            Posts = message;
        }
    }
}
