/*
 * Pairs a club challenge tile view model with its content address through the generic tile
 * container, adding nothing of its own.
 */
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Challenge.Content.Container
{
    public class ClubChallengeTileContainer : TileContainer<ClubChallengeTileViewModel>
    {
        public ClubChallengeTileContainer(IAddressable address, ClubChallengeTileViewModel vm) : base(address, vm)
        {
        }
    }
}
