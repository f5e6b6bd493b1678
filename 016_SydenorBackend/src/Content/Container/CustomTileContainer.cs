/*
 * Binds a CustomTileViewModel to its content address through the generic TileContainer, adding
 * nothing of its own.
 */
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Content.Container
{
    public class CustomTileContainer : TileContainer<CustomTileViewModel>
    {
        public CustomTileContainer(IAddressable address, CustomTileViewModel vm) : base(address, vm)
        {
        }
    }
}
