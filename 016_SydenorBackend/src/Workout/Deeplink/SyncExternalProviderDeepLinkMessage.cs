/*
 * Deep link message that asks for a sync with an external provider, identified by a slug parameter
 * read from the URI.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class SyncExternalProviderDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "sync-external-provider";

        private const string ProviderSlugParameterCaption = "slug";

        public string ProviderSlug { get; }

        public SyncExternalProviderDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);

            // The slug is read as a string, not an int. A link without it throws ArgumentException
            // naming the host and the original URL.
            if (!TryGetParameter(parameters, ProviderSlugParameterCaption, out var providerSlug))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. " +
                                            $"Missing parameter: '{ProviderSlugParameterCaption}' in the url: {uri.OriginalString}");
            }

            ProviderSlug = providerSlug;
        }
    }
}
