/*
 * Pairs a challenge tile view model with its content address through the generic tile container,
 * adding nothing of its own.
 */
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.Backend.Challenge.Content.Container
{
    public class ChallengeTileContainer : TileContainer<ChallengeTileViewModel>
    {
        public ChallengeTileContainer(IAddressable address, ChallengeTileViewModel vm) : base(address, vm)
        {
        }
    }
}
