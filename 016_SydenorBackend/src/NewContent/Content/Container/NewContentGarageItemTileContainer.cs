/*
 * Tile container pairing a garage item view model with its address, adding nothing beyond the
 * generic TileContainer behaviour.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.NewContent.Model;

namespace Sydenor.Backend.NewContent.Content.Container
{
    public class NewContentGarageItemTileContainer : TileContainer<GarageItemViewModel>
    {
        public NewContentGarageItemTileContainer(IAddressable address, GarageItemViewModel vm) : base(address, vm)
        {
        }
    }
}
