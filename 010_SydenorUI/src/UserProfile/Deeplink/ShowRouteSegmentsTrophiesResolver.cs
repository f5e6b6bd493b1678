/*
 * Handles the route-segment trophies deep link by navigating to the trophies screen; nothing in
 * the message is read.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.RouteSegments.Deeplink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.UserProfile.Deeplink
{
    public class ShowRouteSegmentsTrophiesResolver : DeepLinkMessageResolverBase<ShowRouteSegmentsTrophiesDeeplinkMessage>
    {
        protected override void Resolve(ShowRouteSegmentsTrophiesDeeplinkMessage message)
        {
            var screenAddress = new BasicScreenAddress(ScreenType.TrophiesScreen);
            Screens.NavigateTo(screenAddress);
        }
    }
}
