/*
 * Container for the get-started content, created with an address and null data.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Social.Content.Container {
    public class GetStartedContainer : BaseDataContentContainer<IContentData> {
        public GetStartedContainer(IAddressable address) : base(address, null) {
        }
    }
}
