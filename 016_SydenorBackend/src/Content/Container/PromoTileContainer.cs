/*
 * Binds a PromoTileViewModel to its content address through the generic TileContainer, adding
 * nothing of its own.
 */
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Content.Container
{
    public class PromoTileContainer : TileContainer<PromoTileViewModel>
    {
        public PromoTileContainer(IAddressable address, PromoTileViewModel vm) : base(address, vm)
        {
        }
    }
}
