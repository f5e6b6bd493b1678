/*
 * Handles a show-route deep link by switching to the route tab and then opening the linked route's
 * detail.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.DeepLink;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Route.DeepLink
{
    public class ShowRouteResolver : DeepLinkMessageResolverBase<ShowRouteDeepLinkMessage>
    {
        protected override void Resolve(ShowRouteDeepLinkMessage message)
        {
            // Resolve is synchronous, so both navigation tasks go to AsyncCall in tab-then-detail
            // order rather than being awaited.
            AddressRedirectionDeeplinkResolver.GoToRouteTab().AsyncCall();
            AddressRedirectionDeeplinkResolver.GoToRouteDetail(message.RouteId).AsyncCall();
        }
    }
}
