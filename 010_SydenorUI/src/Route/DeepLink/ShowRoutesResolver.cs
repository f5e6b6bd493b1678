/*
 * Handles a show-routes deep link by navigating to the dashboard's route tab; no field of the
 * message is read.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.DeepLink;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Route.DeepLink
{
    public class ShowRoutesResolver : DeepLinkMessageResolverBase<ShowRoutesDeepLinkMessage>
    {
        protected override void Resolve(ShowRoutesDeepLinkMessage message)
        {
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.RouteTab));
        }
    }
}
