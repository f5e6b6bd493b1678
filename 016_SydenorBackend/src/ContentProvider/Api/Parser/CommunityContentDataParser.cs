/*
 * Deserializes the JSON data of a Community content entity into CommunityTileViewModelContractData
 * with the caller's options. TileViewModel is the only container it accepts. Any other entity type
 * or container throws the matching not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Social;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class CommunityContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Community;
        }

        /// <summary>
        /// The entity type is checked again here, so calling Parse with a type that CanParse
        /// rejects throws ContentEntityTypeNotSupportedException and doesn't return null.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.Community => ParseCommunity(dataJson, containerType, options),
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseCommunity(JsonElement dataJson, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // A container other than TileViewModel throws with the container's enum name. JSON
            // that doesn't fit the tile contract fails inside JsonSerializer.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer
                    .Deserialize<CommunityTileViewModelContractData>(dataJson, options),

                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
