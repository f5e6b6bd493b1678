/*
 * Ties a community tile view model to its address by handing both unchanged to the generic tile
 * container base.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social.Community.Model;

namespace Sydenor.Backend.Social.Community.Content.Container {
    public class CommunityTileContainer : TileContainer<CommunityTileViewModel> {
        public CommunityTileContainer(IAddressable address, CommunityTileViewModel vm) : base(address, vm) {
        }
    }
}
