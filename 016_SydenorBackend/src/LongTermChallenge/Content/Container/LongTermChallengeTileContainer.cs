/*
 * Wraps a LongTermChallengeViewModel with its address as a TileContainer, adding no members of its
 * own.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge.Model;

namespace Sydenor.Backend.LongTermChallenge.Content.Container
{
    public class LongTermChallengeTileContainer : TileContainer<LongTermChallengeViewModel>
    {
        public LongTermChallengeTileContainer(IAddressable address, LongTermChallengeViewModel vm) : base(address, vm)
        {}
    }
}
