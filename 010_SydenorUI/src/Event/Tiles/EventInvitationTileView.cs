/*
 * An event invitation tile that adds two things to the base event tile: a detail-page link keyed
 * by the invitation id, and an extra invitation tag after the base tags.
 */
using Sydenor.Backend.Event.Invitation.Content;
using Sydenor.Backend.Event.Invitation.Content.Container;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Event.Tiles
{
    public class EventInvitationTileView : BaseEventTileView<EventInvitationTileContainer, EventInvitationTileViewModel>
    {
        public override void Set(EventInvitationTileContainer dataContainer, UnitSystem unitSystem)
        {
            base.Set(dataContainer, unitSystem);
            // A container without data keeps the base setup but gets no detail address.
            if (dataContainer.Data == null)
            {
                return;
            }
            SetDetailPageAddress(new EventInvitationDetailScreenAddress(dataContainer.Data.Id));
        }

        protected override void AddTags()
        {
            // The invitation tag is added after the base class's tags.
            base.AddTags();
            AddTag(
                null,
                I18n.Get("EventInvitationTileInvitationTag"),
                Colors.Design3.NonContextual.ElectricIndigo.Default,
                Colors.Design3.Text.Default);
        }
    }
}
