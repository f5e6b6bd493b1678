/*
 * Tile container for a single challenge stage: the constructor forwards the address and
 * GlobalChallengeStageViewModel to TileContainer and adds nothing else.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge.Content.Container
{
    public class GlobalChallengeStageTileContainer : TileContainer<GlobalChallengeStageViewModel>
    {
        public GlobalChallengeStageTileContainer(IAddressable address,
            GlobalChallengeStageViewModel vm) : base(
            address, vm)
        {
        }
    }
}
