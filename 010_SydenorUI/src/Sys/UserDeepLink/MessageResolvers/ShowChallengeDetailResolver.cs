/*
 * Opens a challenge's detail screen by id through the address redirection helper. Links with a
 * null message or an empty challenge id are skipped, and the navigation task is started without
 * being awaited.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Sys;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowChallengeDetailResolver : DeepLinkMessageResolverBase<ShowChallengeDetailDeepLinkMessage>
    {
        protected override void Resolve(ShowChallengeDetailDeepLinkMessage message)
        {
            if (string.IsNullOrEmpty(message?.ChallengeId))
            {
                return;
            }

            AddressRedirectionDeeplinkResolver.GoToChallengeDetail(message.ChallengeId).AsyncCall();
        }
    }
}
