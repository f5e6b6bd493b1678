/*
 * Content container for the empty friends case: it holds only an address and passes null as its
 * data to the base container.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Friend.Model;

namespace Sydenor.Backend.Friend.Content.Container {
    public class NoFriendsContainer : BaseDataContentContainer<IContentData>
    {
        public NoFriendsContainer(IAddressable address) : base(address, null) {
        }
    }
}
