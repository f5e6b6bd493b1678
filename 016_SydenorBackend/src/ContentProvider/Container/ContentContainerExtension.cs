using SoldeTia.Bff.Model.Content;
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
    }
}
