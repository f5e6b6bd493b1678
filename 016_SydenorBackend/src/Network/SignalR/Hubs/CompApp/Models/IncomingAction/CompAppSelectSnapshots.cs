/*
 * Payload for the selectSnapshots action: a list of strings read from the JSON field "snapshots".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppSelectSnapshots
    {
        [JsonPropertyName("snapshots")]
        public List<string> Snapshots { get; set; }
    }
}
