/*
 * Deserializes the JSON data of a Friend content entity into a tile contract or a header contract,
 * chosen by container type, using the caller's serializer options. Any other entity type or
 * container throws the matching not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Friend;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class FriendContentDataParser : IContentDataParser
    {
        /// <summary>
        /// True only for Friend, which is the one arm that Parse handles.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Friend;
        }

        /// <summary>
        /// The entity type is checked again here, so any non-Friend value throws
        /// ContentEntityTypeNotSupportedException carrying its enum name.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.Friend => ParseFriend(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseFriend(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // TileViewModel gives FriendTileViewModelContractData and HeaderViewModel gives
            // FriendsHeaderViewModelContractData. Buttons or any other container throws
            // ContentDataContainerTypeNotSupportedException.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<FriendTileViewModelContractData>(dataJson, options),
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<FriendsHeaderViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
