/*
 * Represents a "start-route" deep link and reads the integer "route-id" parameter from the URI
 * into RouteId. Construction fails with an ArgumentException when that parameter cannot be read as
 * an int, so an instance always carries a route id.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Route.DeepLink
{
    public class StartRouteDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "start-route";

        private const string RouteIdParameterCaption = "route-id";
        public int RouteId { get; }

        public StartRouteDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            // A "route-id" parameter with value 17 gives RouteId 17; the error message names the
            // host and the full original URI.
            if (!TryGetParameterAsInt(ParseParametersFromUri(uri), RouteIdParameterCaption, out var routeId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{RouteIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            RouteId = routeId;
        }
    }
}
