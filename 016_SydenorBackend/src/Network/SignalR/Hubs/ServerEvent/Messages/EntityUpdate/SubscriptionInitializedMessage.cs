/*
 * Server-event message for an initialized subscription; it takes only FirebaseUid and ignores
 * ItemId and Name.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
  public class SubscriptionInitializedMessage : IServerEventMessage
  {
    public string FirebaseUid { get; }

    public SubscriptionInitializedMessage(EntityUpdateMessageData data)
    {
      FirebaseUid = data.FirebaseUid;
    }
  }
}
