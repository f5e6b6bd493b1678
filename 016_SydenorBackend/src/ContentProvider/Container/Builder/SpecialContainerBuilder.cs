/*
 * Turns a data container of a redirection, promo or custom entity into its tile container,
 * choosing by the runtime type of the already parsed data. Each container gets the address
 * extracted from the data container itself.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    /// <summary>
    /// Builds the tiles that are not an entity of their own: a redirection to another screen, a
    /// promo tile and a custom tile.
    /// </summary>
    public class SpecialContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.AddressRedirection ||
                entityType == ContentEntityType.Promo ||
                entityType == ContentEntityType.Custom;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                // A redirection is built only when its target resolves to a screen address; any
                // other target falls through the switch to the exception below.
                case ContentAddress target when RemoteToClientAddressResolver.Resolve(target) is IScreenAddress screenAddress:
                    return new ShowMoreTileContainer(address, new AddressRedirectionViewModel(screenAddress));
                case PromoTileViewModelContractData tile:
                    return new PromoTileContainer(address, new PromoTileViewModel(tile, address));
                case CustomTileViewModelContractData tile:
                    return new CustomTileContainer(address, new CustomTileViewModel(tile, address));
            }

            // Reached for data of an unlisted type, for null data or for a redirection that is not
            // a screen; the message names the data's type or "null".
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
