/*
 * Maps event-page contract data to content containers for the single EventContent entity type.
 * Build reads the address once and then switches on the runtime type of Data. Header, route
 * profile and buttons go through ContentContainerFactory's detail-page helpers, and the tile
 * becomes an EventTileContainer.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Event.Content.Container;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class EventContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.EventContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            // The address is extracted before the switch, so it is computed even when Data then
            // matches no case and the method throws.
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case EventHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader<global::Sydenor.Backend.Event.Model.EventHeaderViewModel>(address, new global::Sydenor.Backend.Event.Model.EventHeaderViewModel(contractData));
                case RouteProfileViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageRouteProfile<RouteProfileViewModel>(address, new RouteProfileViewModel(contractData));
                case EventButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<EventButtonsViewModel>(address, new EventButtonsViewModel(contractData));
                case EventTileViewModelContractData contractData:
                    // The tile view model receives the address as well as the container gets it,
                    // unlike the detail-page view models above, which are built from the contract
                    // alone.
                    return new EventTileContainer(address, new global::Sydenor.Backend.Event.Model.EventTileViewModel(contractData, address));
            }

            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
