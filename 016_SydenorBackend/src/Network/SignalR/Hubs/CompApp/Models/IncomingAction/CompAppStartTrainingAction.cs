/*
 * Base payload for the start actions. RecommendId binds to the JSON name "recommId" and ItemId to
 * "itemId".
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    public class CompAppStartTrainingAction
    {
        [JsonPropertyName("recommId")]
        public string RecommendId { get; set; }
        
        [JsonPropertyName("itemId")]
        public string ItemId { get; set; }
    }
}
