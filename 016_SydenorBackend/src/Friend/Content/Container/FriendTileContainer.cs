/*
 * Wraps a FriendViewModel in a tile container and records, once at construction, whether the
 * friend counts as online.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Friend.Content.Container {
    public class FriendTileContainer : TileContainer<FriendViewModel> {
        public bool Online { get; }
        
        public FriendTileContainer(IAddressable address, FriendViewModel vm) : base(address, vm) {
            // Every state but Offline, Unknown included, counts as online, and later changes to
            // the view model don't update this value.
            Online = vm.Data.OnlineState.State != UserOnlineState.Offline;
        }


    }
}
