/*
 * JSON payload of a feature-flag-changed server event, carrying only the flag key read from
 * "flagKey".
 */
using System.Text.Json.Serialization;
using JetBrains.Annotations;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FeatureFlagChanged
{
  [UsedImplicitly]
  public class FeatureFlagChangedMessageData
  {
    [JsonPropertyName("flagKey")]
    public string FlagKey { get; set; }
  }
}
