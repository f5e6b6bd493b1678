/*
 * Server-event message for a created notification; it keeps only the payload's ItemId and drops
 * FirebaseUid and Name.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
  public class NotificationCreatedMessage : IServerEventMessage
  {
    public string NotificationId { get; }

    public NotificationCreatedMessage(EntityUpdateMessageData data)
    {
      NotificationId = data.ItemId;
    }
  }
}
