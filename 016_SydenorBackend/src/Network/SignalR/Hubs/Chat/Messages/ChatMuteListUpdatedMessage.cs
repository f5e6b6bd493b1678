/*
 * Read-only message carrying the updated mute list, stored as the sequence passed in without
 * copying.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages
{
    public class ChatMuteListUpdatedMessage
    {
        public IEnumerable<string> MuteList { get; }
        public ChatMuteListUpdatedMessage(IEnumerable<string> muteList)
        {
            MuteList = muteList;
        }
    }
}
