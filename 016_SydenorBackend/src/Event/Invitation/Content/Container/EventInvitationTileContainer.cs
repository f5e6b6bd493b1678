/*
 * Tile container that pairs an address with an EventInvitationTileViewModel and adds no behaviour
 * of its own beyond TileContainer.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Invitation.Model;

namespace Sydenor.Backend.Event.Invitation.Content.Container
{
    public class EventInvitationTileContainer : TileContainer<EventInvitationTileViewModel>
    {
        public EventInvitationTileContainer(IAddressable address,
            EventInvitationTileViewModel vm) : base(address, vm)
        {
        }
    }
}
