/*
 * Binds a GlobalChallengeSpecialRewardViewModel to an IAddressable address; the constructor only
 * forwards both values to BaseDataContentContainer, which holds the container behaviour.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge.Content.Container
{
    public class GlobalChallengeSpecialRewardContainer : BaseDataContentContainer<GlobalChallengeSpecialRewardViewModel>
    {
        public GlobalChallengeSpecialRewardContainer(
            IAddressable address,
            GlobalChallengeSpecialRewardViewModel data) : base(address, data)
        {
        }
    }
}
