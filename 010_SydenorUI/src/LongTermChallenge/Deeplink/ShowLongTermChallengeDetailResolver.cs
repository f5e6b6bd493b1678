/*
 * Handles the long-term challenge detail deep-link message by calling the address redirection to
 * that challenge's detail without awaiting it, so Resolve returns at once and the message's own
 * fields are never read.
 */
using PeldaRia.Utils.Threading;
using Sydenor.Backend.LongTermChallenge.Deeplink;
using Sydenor.Backend.Sys;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.LongTermChallenge.Deeplink
{
    public class ShowLongTermChallengeDetailResolver : DeepLinkMessageResolverBase<ShowLongTermChallengeDetailDeepLinkMessage>
    {
        protected override void Resolve(ShowLongTermChallengeDetailDeepLinkMessage message)
        {
            AddressRedirectionDeeplinkResolver.GoToLongTermChallengeDetail().AsyncCall();
        }
    }
}
