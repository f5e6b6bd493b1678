/*
 * Shared JSON payload for entity-update server events, holding name, FirebaseUid and ItemId; each
 * message class keeps only the fields it needs.
 */
using System.Text.Json.Serialization;
using JetBrains.Annotations;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate
{
  [UsedImplicitly]
  public record EntityUpdateMessageData
  {
    [JsonPropertyName("name")]
    public string Name
    {
      get;
      set;
    }

    [JsonPropertyName("firebaseUid")]
    public string FirebaseUid
    {
      get;
      set;
    }

    [JsonPropertyName("itemId")]
    public string ItemId
    {
      get;
      set;
    }
  }
}
