/*
 * Represents a show-video deep link. The constructor parses the URI's parameters and requires
 * video-url, throwing ArgumentException when it is missing and storing its value in VideoUrl
 * otherwise.
 */
using System;
using  Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Video.DeepLink
{
    public class ShowVideoDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-video";
        private const string VideoUrlParameterName = "video-url";
        public string VideoUrl { get; }

        public ShowVideoDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            if (!TryGetParameter(ParseParametersFromUri(uri), VideoUrlParameterName, out var videoUrl))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{VideoUrlParameterName}' in the url: {uri.OriginalString}");
            }

            VideoUrl = videoUrl;
        }
    }
}
