/*
 * Published by ServerEventHub once a LeaveGroup send completes, carrying the group id.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages
{
    public class ServerEventGroupLeftMessage
    {
        public string GroupId { get; set; }

        public ServerEventGroupLeftMessage(string groupId)
        {
            GroupId = groupId;
        }
    }
}
