/*
 * Represents a "start-route-preview" deep link whose "route-detail-file" parameter gives a path to
 * a route detail file. The value is kept as a plain string with no numeric conversion, and
 * construction throws an ArgumentException when the parameter is absent.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Route.DeepLink
{
    public class StartRoutePreviewDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "start-route-preview";

        private const string RouteDetailFilePathParameterCaption = "route-detail-file";
        public string RouteDetailFilePath { get; }

        public StartRoutePreviewDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            // TryGetParameter is used instead of the int variant because the file path is text;
            // the path is stored as read, without checks on its form.
            if (!TryGetParameter(ParseParametersFromUri(uri), RouteDetailFilePathParameterCaption,
                out var filePath))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{RouteDetailFilePathParameterCaption}' in the url: {uri.OriginalString}");
            }

            RouteDetailFilePath = filePath;
        }
    }
}
