/*
 * Ignores the message's contents and navigates straight to the career screen, using a plain
 * address for ScreenType.Career.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowCareerResolver : DeepLinkMessageResolverBase<ShowCareerDeepLinkMessage>
    {
        protected override void Resolve(ShowCareerDeepLinkMessage message)
        {
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.Career));
        }
    }
}
