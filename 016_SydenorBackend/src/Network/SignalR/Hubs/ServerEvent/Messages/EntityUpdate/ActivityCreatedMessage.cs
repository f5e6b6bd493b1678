/*
 * Server-event message built from an entity-update payload; it copies FirebaseUid and takes ItemId
 * as the created activity's id.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
  public class ActivityCreatedMessage : IServerEventMessage
  {
    public string FirebaseUid { get; }
    public string ActivityId { get; }

    public ActivityCreatedMessage(EntityUpdateMessageData data)
    {
      FirebaseUid = data.FirebaseUid;
      ActivityId  = data.ItemId;
    }
  }
}
