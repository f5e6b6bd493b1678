/*
 * Deep link message for the "show-route-segments-trophies" host action; it passes that action name
 * and the incoming URI to the base message.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Route.RouteSegments.Deeplink
{
    public class ShowRouteSegmentsTrophiesDeeplinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-route-segments-trophies";

        public ShowRouteSegmentsTrophiesDeeplinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
