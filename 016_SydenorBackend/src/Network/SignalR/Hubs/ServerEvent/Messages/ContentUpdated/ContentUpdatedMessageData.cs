/*
 * JSON payload of a content-updated server event, holding the changed content addresses and
 * FirebaseUid, read from camelCase keys.
 */
using SoldeTia.Bff.Model.Content;
using JetBrains.Annotations;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.ContentUpdated
{
  [UsedImplicitly]
  public record ContentUpdatedMessageData
  {
    [JsonPropertyName("addresses")]
    public ContentAddress[] Addresses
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
  }
}
