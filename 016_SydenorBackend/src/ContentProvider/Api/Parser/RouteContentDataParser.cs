/*
 * Chooses which contract type a content item's JSON is deserialized into, first by entity type and
 * then by container type. CanParse names the three route entity types that Parse handles, and
 * Parse passes each to its own helper. Any unsupported entity or container combination throws a
 * not-supported exception instead of returning a value. The result is typed only as object, so its
 * concrete type depends on the pair passed in.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class RouteContentDataParser : IContentDataParser
    {
        /// <summary>
        /// This list must match the cases in Parse; a type accepted here but missing there would
        /// fall into Parse's throwing default.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return
                entityType == ContentEntityType.Route ||
                entityType == ContentEntityType.RouteCollectionList ||
                entityType == ContentEntityType.RouteSegment;
        }

        public object Parse(
            JsonElement dataJson,
            ContentEntityType entityType,
            ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            switch (entityType)
            {
                case ContentEntityType.Route:
                    return ParseRoute(dataJson, containerType, options);

                case ContentEntityType.RouteCollectionList:
                    return ParseRouteCollection(dataJson, containerType, options);

                case ContentEntityType.RouteSegment:
                    return ParseRouteSegment(dataJson, containerType, options);

                default:
                    // Reached for any entity type that CanParse also rejects.
                    throw new ContentEntityTypeNotSupportedException(entityType.ToString());
            }
        }

        private object ParseRoute(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // A single route supports six containers; Video deserializes into
            // VideoViewModelContractData, a general type rather than a route-specific one.
            switch (containerType)
            {
                case ContentDataContainerType.Header:
                    // Deserialize returns null for a JSON null literal, so each branch can yield
                    // null as well as an instance.
                    return dataJson.Deserialize<RouteHeaderViewModelContractData>(options);

                case ContentDataContainerType.Table:
                    return dataJson.Deserialize<RouteTableViewModelContractData>(options);

                case ContentDataContainerType.Buttons:
                    return dataJson.Deserialize<RouteButtonsViewModelContractData>(options);

                case ContentDataContainerType.Profile:
                    return dataJson.Deserialize<RouteProfileViewModelContractData>(options);

                case ContentDataContainerType.Tile:
                    return dataJson.Deserialize<RouteTileViewModelContractData>(options);

                case ContentDataContainerType.Video:
                    return dataJson.Deserialize<VideoViewModelContractData>(options);

                default:
                    throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }
        }

        private object ParseRouteCollection(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Collections only exist as tiles, so Route collections with Header, for example,
            // throw.
            if (containerType != ContentDataContainerType.Tile)
            {
                throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }

            return dataJson.Deserialize<RouteCollectionTileViewModelContractData>(options);
        }

        /// <summary>
        /// Segments likewise exist only as tiles, and their tile data is the leaderboard contract
        /// type.
        /// </summary>
        private object ParseRouteSegment(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            if (containerType != ContentDataContainerType.Tile)
            {
                throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }

            return dataJson.Deserialize<RouteSegmentLeaderboardTileViewModelContractData>(options);
        }
    }
}
