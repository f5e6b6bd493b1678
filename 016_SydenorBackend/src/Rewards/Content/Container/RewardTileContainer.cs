/*
 * Specialises the generic tile container for reward tile view models and passes the address and
 * view model straight to the base constructor.
 */
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Rewards.Content.Container
{
    public class RewardTileContainer : TileContainer<RewardTileViewModel>
    {
        public RewardTileContainer(IAddressable address, RewardTileViewModel vm) : base(address, vm)
        {
        }
    }
}
