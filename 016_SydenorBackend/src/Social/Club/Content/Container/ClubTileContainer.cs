using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social.Club.Model;

namespace Sydenor.Backend.Social.Club.Content.Container {
    /// <summary>
    /// Binds one club tile model to its content address.
    /// </summary>
    public class ClubTileContainer : TileContainer<ClubTileViewModel> {
        public ClubTileContainer(IAddressable address, ClubTileViewModel vm) : base(address, vm) {
        }
    }
}
