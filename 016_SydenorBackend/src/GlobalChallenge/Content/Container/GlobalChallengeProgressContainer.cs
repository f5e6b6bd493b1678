/*
 * Pairs a GlobalChallengeProgressViewModel with its IAddressable address, handing both straight to
 * BaseDataContentContainer and adding no behaviour of its own.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge.Content.Container
{
    public class GlobalChallengeProgressContainer : BaseDataContentContainer<GlobalChallengeProgressViewModel>
    {
        public GlobalChallengeProgressContainer(
            IAddressable address,
            GlobalChallengeProgressViewModel data) : base(address, data)
        {
        }
    }
}
