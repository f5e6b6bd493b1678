/*
 * Wraps a GlobalChallengeLeaderboardViewModel with its IAddressable address by passing both
 * unchanged to the generic BaseDataContentContainer base class.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge.Content.Container
{
    public class GlobalChallengeLeaderboardContainer : BaseDataContentContainer<GlobalChallengeLeaderboardViewModel>
    {
        public GlobalChallengeLeaderboardContainer(
            IAddressable address,
            GlobalChallengeLeaderboardViewModel data) : base(address, data)
        {
        }
    }
}
