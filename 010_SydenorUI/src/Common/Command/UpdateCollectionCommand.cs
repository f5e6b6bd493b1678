/*
 * Describes a change to a collection: its address, the tiles to remove and a new tile order. Null
 * arrays are replaced with empty ones, so processors can read Length without null checks.
 */
using System;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.Command
{
    public class UpdateCollectionCommand: IAppCommand
    {
        public IAddressable CollectionAddress { get; }

        public ITileContainer[] ContainersToRemove { get; }
        
        public ITileContainer[] NewSortOrder { get; }

        public UpdateCollectionCommand(IAddressable collectionAddress, ITileContainer[] containersToRemove, ITileContainer[] newSortOrder)
        {
            CollectionAddress = collectionAddress;
            
            ContainersToRemove = containersToRemove ?? Array.Empty<ITileContainer>();
            NewSortOrder = newSortOrder ?? Array.Empty<ITileContainer>();
        }
    }
}
