namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models
{
    /// <summary>
    /// A message made from a server event (see ServerEventMessageFactory) and published to the
    /// app by its runtime type.
    /// </summary>
    public interface IServerEventMessage
    {
    }
}
