/*
 * Every challenges deep link goes to the dashboard screen with its Adventure tab selected. Nothing
 * in the message is read.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowChallengesResolver : DeepLinkMessageResolverBase<ShowChallengesDeepLinkMessage>
    {
        protected override void Resolve(ShowChallengesDeepLinkMessage message)
        {
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.Adventure));
        }
    }
}
