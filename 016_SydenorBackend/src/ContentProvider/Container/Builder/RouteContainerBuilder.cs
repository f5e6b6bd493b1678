/*
 * Builds the containers shown for routes, route segments and route collections. CanBuild claims
 * the three entity types. Build does not consult the entity type; it extracts the address once and
 * dispatches on the runtime type of Data. Detail-page parts go through ContentContainerFactory
 * helpers, and tiles get their own container classes.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection.Content.Container;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Route.RouteSegments.Content;
using Sydenor.Backend.Route.RouteSegments.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class RouteContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.Route ||
                entityType == ContentEntityType.RouteSegment ||
                entityType == ContentEntityType.RouteCollection;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case RouteHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader<RouteHeaderViewModel>(address, new RouteHeaderViewModel(contractData));
                case RouteTableViewModelContractData contractData:
                    // Route tables use the data-table helper, which no other builder in this
                    // document calls.
                    return ContentContainerFactory.CreateDetailPageDataTable<RouteTableViewModel>(address, new RouteTableViewModel(contractData));
                case RouteProfileViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageRouteProfile<RouteProfileViewModel>(address, new RouteProfileViewModel(contractData));
                case RouteButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<RouteButtonsViewModel>(address, new RouteButtonsViewModel(contractData));
                case VideoViewModelContractData contractData:
                    // Video is the only case here that calls a non-generic factory helper, passing
                    // the VideoViewModel without a type argument.
                    return ContentContainerFactory.CreateDetailPageVideo(address, new VideoViewModel(contractData));
                // The three tile cases pass the address to their view models as well as to their
                // containers, unlike the detail-page cases above.
                case RouteTileViewModelContractData tile:
                    return new RouteTileContainer(address, new RouteTileViewModel(tile, address));
                case RouteCollectionTileViewModelContractData tile:
                    return new RouteCollectionTileContainer(address, new RouteCollectionTileViewModel(tile, address));
                case RouteSegmentLeaderboardTileViewModelContractData tile:
                    return new RouteSegmentLeaderboardTileContainer(address, new RouteSegmentLeaderboardTileViewModel(tile, address));
            }

            // Reached for null Data and for every payload type not matched above.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
