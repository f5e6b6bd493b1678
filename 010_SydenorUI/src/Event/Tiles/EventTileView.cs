/*
 * An event tile that runs the base setup and then, when data is present, sets its detail page
 * address from the event id.
 */
using Sydenor.Backend.Event.Content;
using Sydenor.Backend.Event.Content.Container;
using Sydenor.Backend.Event.Model;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Event.Tiles
{
    public class EventTileView : BaseEventTileView<EventTileContainer, EventTileViewModel>
    {
        public override void Set(EventTileContainer dataContainer, UnitSystem unitSystem)
        {
            base.Set(dataContainer, unitSystem);
            if (dataContainer.Data == null)
            {
                return;
            }
            SetDetailPageAddress(new EventDetailScreenAddress(dataContainer.Data.EventId));
        }
    }
}
