/*
 * Tile view model for an invitation. It reuses every event tile field from EventTileViewModel,
 * adds the invitation id, and reports analytics for the invitation instead of the event.
 */
using SoldeTia.Bff.Model.Content.Response.Event;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.AnalyticsNew.Common;

namespace Sydenor.Backend.Event.Invitation.Model
{
    public class EventInvitationTileViewModel : EventTileViewModel
    {
        public string Id { get; }

        public override ITileAnalyticsData Analytics { get; }

        public EventInvitationTileViewModel(EventInvitationTileViewModelContractData data, IAddressable address = null)
            : base(data)
        {
            // Id is the invitation id, kept separately from the inherited EventId of the invited
            // event.
            Id = data.InvitationId;
            
            // This override replaces the base's analytics value. With no address, analytics use
            // the "event-invitation" label and the invitation id; otherwise they come from the
            // address.
            Analytics = address == null
                ? new TileAnalyticsData("event-invitation", Id)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
