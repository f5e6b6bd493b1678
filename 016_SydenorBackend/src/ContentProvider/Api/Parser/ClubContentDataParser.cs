/*
 * Deserializes the JSON data of a Club content entity, and only its TileViewModel container, into
 * ClubTileViewModelContractData with the caller's serializer options. Any other entity type or
 * container type throws a not-supported exception that carries the enum name.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Social;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class ClubContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Club;
        }

        /// <summary>
        /// The switch repeats the CanParse test, so a non-Club entity type throws here even if
        /// CanParse was skipped.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.Club => ParseClub(dataJson, containerType, options),
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseClub(JsonElement dataJson, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // TileViewModel is the only supported container. Header or buttons data for a club is
            // rejected and not deserialized.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer
                    .Deserialize<ClubTileViewModelContractData>(dataJson, options),

                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
