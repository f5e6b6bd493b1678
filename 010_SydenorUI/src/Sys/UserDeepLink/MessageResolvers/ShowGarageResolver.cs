/*
 * Sends the user to the garage screen through Screens.NavigateTo with a basic address for
 * ScreenType.MyGarage. The message's contents are not used.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowGarageResolver : DeepLinkMessageResolverBase<ShowGarageDeepLinkMessage>
    {
        protected override void Resolve(ShowGarageDeepLinkMessage message)
        {
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.MyGarage));
        }
    }
}
