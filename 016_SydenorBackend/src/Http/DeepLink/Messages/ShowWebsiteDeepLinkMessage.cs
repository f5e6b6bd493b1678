/*
 * Message for the show-website link with a required url parameter, which is URL-decoded but not
 * otherwise validated here.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowWebsiteDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-website";

        private const string UrlParameterCaption = "url";
        
        public string Url { get; }
        
        public ShowWebsiteDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // The value is kept as text; log-safe output and analytics redact it when it parses as
            // an absolute URI.
            if (!TryGetParameter(parameters, UrlParameterCaption, out var url))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{UrlParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.Url = url;
        }
    }
}
