/*
 * Converts friend-list contract data into containers. When both friend counts in the header are
 * zero, an empty-state container replaces the friends header. Friend tiles get a view model that
 * also carries the address.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Friend;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Friend.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class FriendContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.FriendContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                // This guarded case must stay above the unguarded header case, which would
                // otherwise always match first and leave it unreachable. For example, 0 offline
                // and 0 online gives NoFriendsContainer, while 3 offline and 0 online falls
                // through to the normal header.
                case FriendsHeaderViewModelContractData header when header.OfflineFriendsCount == 0 && header.OnlineFriendsCount == 0:
                    return new NoFriendsContainer(address);
                case FriendsHeaderViewModelContractData header:
                    return ContentContainerFactory.CreateDetailPageHeader<FriendsHeaderViewModel>(address, new FriendsHeaderViewModel(header));
                case FriendTileViewModelContractData tile:
                    return new FriendTileContainer(address, new FriendViewModel(tile, address));
            }

            throw new System.ArgumentOutOfRangeException("Unknown friend container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
