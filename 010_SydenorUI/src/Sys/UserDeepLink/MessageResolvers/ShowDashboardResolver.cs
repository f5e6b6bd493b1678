/*
 * Navigates to the dashboard screen on its Dashboard tab, whatever the message holds. This is the
 * same screen ShowChallengesResolver opens on its Adventure tab.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowDashboardResolver : DeepLinkMessageResolverBase<ShowDashboardDeepLinkMessage>
    {
        protected override void Resolve(ShowDashboardDeepLinkMessage message)
        {
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.Dashboard));
        }
    }
}
