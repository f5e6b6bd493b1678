/*
 * Tile container that pairs an address with an EventTileViewModel and adds no behaviour beyond
 * TileContainer.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Model;

namespace Sydenor.Backend.Event.Content.Container
{
    public class EventTileContainer : TileContainer<EventTileViewModel>
    {
        public EventTileContainer(IAddressable address,
            EventTileViewModel vm) : base(address, vm)
        {
        }
    }
}
