using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.ContentProvider.LoadMore
{
    /// <summary>
    /// This is basically the TileContainer, but show more tile is just a common ExtraContainerMetaData but it cannot have the same addressing.
    /// since it has a new Address(IAddressable). So every Container that needs show.More Tile will use this type instead of TileContainer.
    /// </summary>
    public class ShowMoreTileContainer : TileContainer<AddressRedirectionViewModel>
    {
        // define thresholds in one place to make it accessible
        public const int ShowMoreTileThreshold = 10;

        public ShowMoreTileContainer(IAddressable address, AddressRedirectionViewModel vm) : base(address, vm)
        {
        }
    }
}
