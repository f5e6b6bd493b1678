/*
 * Deserializes the JSON data of a Reward content entity into RewardTileViewModelContractData with
 * the caller's options. TileViewModel is the only container it accepts. Other entity types and
 * containers throw the matching not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class RewardContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Reward;
        }

        /// <summary>
        /// Parse checks the entity type itself, so any type besides Reward throws
        /// ContentEntityTypeNotSupportedException even when CanParse was skipped.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.Reward => ParseReward(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseReward(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Rewards have only a tile contract. A header or buttons container throws with its
            // enum name instead of being deserialized.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<RewardTileViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
