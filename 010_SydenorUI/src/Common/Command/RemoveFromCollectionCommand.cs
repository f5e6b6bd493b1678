/*
 * Carries the address of a collection and the tile containers to take out of it, for
 * RemoveFromCollectionProcessor to handle.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.Command
{
    public class RemoveFromCollectionCommand : IAppCommand
    {
        public IAddressable CollectionAddress { get; }
        public ITileContainer[] ContainersToRemove { get; }

        public RemoveFromCollectionCommand(IAddressable collectionAddress, params ITileContainer[] containersToRemove)
        {
            CollectionAddress = collectionAddress;
            ContainersToRemove = containersToRemove;
        }
    }
}
