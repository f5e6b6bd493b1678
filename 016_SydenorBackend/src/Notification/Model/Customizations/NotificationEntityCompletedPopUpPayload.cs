/*
 * Typed pop-up payload for entity-completed notifications, built by
 * NotificationsBffResponseDeserializer. Experience and Coins are read through
 * RewardIntJsonConverter, so they accept either numbers or numeric strings. Both lists start out
 * empty, so a payload that lacks them still yields empty lists rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Notification.Model.Customizations
{
    [System.Serializable]
    public class NotificationEntityCompletedPopUpPayload
    {
        [JsonConverter(typeof(RewardIntJsonConverter))]
        public int? Experience { set; get; }
        
        [JsonConverter(typeof(RewardIntJsonConverter))]
        public int? Coins { set; get; }

        public List<string> PartIds { get; set; } = new List<string>();
        public List<string> PresetIds { get; set; } = new List<string>();

        [System.Obsolete("Use PartIds instead, this property is here just to clarify the actual payload data model.")]
        public string PartId { get; set; }
        
        [System.Obsolete("Use PresetIds instead, this property is here just to clarify the actual payload data model.")]
        public string PresetId { get; set; }
    }
}
