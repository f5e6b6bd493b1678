/*
 * Deserializes the address, promo tile and custom tile entity types. Address and promo tile data
 * are read whatever the container type, while custom tile data is read only for the Tile
 * container; every other combination throws.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class SpecialContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return
                entityType == ContentEntityType.Address ||
                entityType == ContentEntityType.PromoTile ||
                entityType == ContentEntityType.CustomTile;
        }

        public object Parse(
            JsonElement dataJson,
            ContentEntityType entityType,
            ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            switch (entityType)
            {
                case ContentEntityType.Address:
                    return dataJson.Deserialize<ContentAddress>(options);

                case ContentEntityType.PromoTile:
                    return dataJson.Deserialize<PromoTileViewModelContractData>(options);

                case ContentEntityType.CustomTile:
                    if (containerType == ContentDataContainerType.Tile)
                    {
                        return dataJson.Deserialize<CustomTileViewModelContractData>(options);
                    }
                    // Leaving the switch reaches the shared throw, so a CustomTile in a non-Tile
                    // container reports an unsupported entity type rather than an unsupported
                    // container type.
                    break;
            }

            throw new ContentEntityTypeNotSupportedException(entityType.ToString());
        }
    }
}
