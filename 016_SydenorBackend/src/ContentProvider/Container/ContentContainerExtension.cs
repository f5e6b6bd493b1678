using System.Collections.Generic;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.ContentProvider.Container
{
    public static class ContentContainerExtension
    {
        /// <summary>
        /// Maps the backend address of a container to the client-side address type that the
        /// containers use.
        /// </summary>
        public static IAddressable ExtractAddress(this ContentDataContainerContractData container)
        {
            return RemoteToClientAddressResolver.Resolve(container.Address);
        }

        /// <summary>
        /// Appends a show-more tile after the containers: it carries the list's address and leads to
        /// the screen at that address, so the address must be a screen address.
        /// </summary>
        public static void AddShowMore(this List<IContentContainer> containers, IAddressable address)
        {
            containers.Add(new ShowMoreTileContainer(address, new AddressRedirectionViewModel((IScreenAddress)address)));
        }
    }
}
