/*
 * Published by ServerEventHub once a JoinGroup send completes, carrying the joined group id.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages
{
    public class ServerEventGroupJoinedMessage
    {
        public string GroupId { get; set; }

        public ServerEventGroupJoinedMessage(string groupId)
        {
            GroupId = groupId;
        }
    }
}
