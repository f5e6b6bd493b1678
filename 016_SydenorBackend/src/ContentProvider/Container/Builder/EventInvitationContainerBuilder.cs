/*
 * Builds containers for event invitations. It handles event headers and route profiles exactly as
 * EventContainerBuilder does and swaps in invitation-specific buttons and tile. Build extracts the
 * address once and selects a branch from the runtime type of Data. The entity type checked by
 * CanBuild plays no part in that choice.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Event.Invitation.Content.Container;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class EventInvitationContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.EventInvitationContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case EventHeaderViewModelContractData contractData:
                    // The fully qualified name keeps this header view model bound to the
                    // Event.Model namespace, even though the Event.Invitation.Model namespace is
                    // imported as well.
                    return ContentContainerFactory.CreateDetailPageHeader<global::Sydenor.Backend.Event.Model.EventHeaderViewModel>(address, new global::Sydenor.Backend.Event.Model.EventHeaderViewModel(contractData));
                case RouteProfileViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageRouteProfile<RouteProfileViewModel>(address, new RouteProfileViewModel(contractData));
                case EventInvitationButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<EventInvitationButtonsViewModel>(address, new EventInvitationButtonsViewModel(contractData));
                case EventInvitationTileViewModelContractData contractData:
                    return new EventInvitationTileContainer(address, new global::Sydenor.Backend.Event.Invitation.Model.EventInvitationTileViewModel(contractData, address));
            }

            // Reached for null Data or for any type not listed above. For example, an
            // EventButtonsViewModelContractData ends here; EventContainerBuilder handles that type
            // rather than this builder.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
