/*
 * Tile view model for one friend, wrapping the contract data converted into FriendData.
 */
using SoldeTia.Bff.Model.Content.Response.Friend;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Friend.Model {
    public class FriendViewModel : BaseTileViewModel {
        public override ITileAnalyticsData Analytics { get; }
        public FriendData Data { get; }

        public FriendViewModel(FriendTileViewModelContractData data, IAddressable address = null) : base(data.Context, null) {
            Data = new FriendData(data.Data);
            // Without an address, analytics fall back to the fixed "friend" category keyed by the
            // friend's uid; with one, they are built from the address.
            Analytics = address == null ? new TileAnalyticsData("friend", Data.FirebaseUid) : new AddressableTileAnalyticsData(address);
        }
    }
}
