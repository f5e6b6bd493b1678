/*
 * Wraps a LongTermChallengeViewModel together with its address as a data content container, adding
 * nothing beyond BaseDataContentContainer.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge.Model;

namespace Sydenor.Backend.LongTermChallenge.Content.Container
{
    public class LongTermChallengeMapContainer : BaseDataContentContainer<LongTermChallengeViewModel>  
    {
        public LongTermChallengeMapContainer(IAddressable address, LongTermChallengeViewModel data) : base(address, data)
        {}
    }
}
