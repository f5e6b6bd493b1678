/*
 * Tile container for a whole challenge, passing the address and GlobalChallengeViewModel unchanged
 * to the TileContainer base constructor.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge.Content.Container
{
    public class GlobalChallengeTileContainer : TileContainer<GlobalChallengeViewModel>
    {
        public GlobalChallengeTileContainer(IAddressable address,
            GlobalChallengeViewModel vm) : base(address, vm)
        {
        }
    }
}
