/*
 * Server-event message built from an entity-update payload; it copies FirebaseUid and takes ItemId
 * as the joined challenge's id.
 */
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
  public class ChallengeJoinedMessage : IServerEventMessage
  {
    public string FirebaseUid { get; }
    public string ChallengeId { get; }

    public ChallengeJoinedMessage(EntityUpdateMessageData data)
    {
      FirebaseUid = data.FirebaseUid;
      ChallengeId = data.ItemId;
    }
  }
}
