/*
 * Published by ServerEventHub on every connection state change, carrying the provider's new state.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages
{
    public class ServerEventHubStateChangedMessage
    {
        public SignalRStateType State { get; set; }

        public ServerEventHubStateChangedMessage(SignalRStateType state)
        {
            State = state;
        }
    }
}
