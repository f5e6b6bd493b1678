/*
 * Content container for event creation that holds only its address and passes null as its data to
 * the base container.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Event.Content.Container
{
    public class EventCreateContainer : BaseDataContentContainer<IContentData>
    {
        public EventCreateContainer(IAddressable address) : base(address, null) { }
    }
}
