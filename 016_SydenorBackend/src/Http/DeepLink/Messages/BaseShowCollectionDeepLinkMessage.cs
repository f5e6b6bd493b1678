/*
 * Base for deep links that must carry a collection slug; construction fails when the slug is
 * missing or blank.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public abstract class BaseShowCollectionDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        private const string CollectionSlugParameter = "collection-slug";

        public string CollectionSlug { get; }
        
        public abstract string CollectionType { get; }

        /// <summary>
        /// Takes uri first but passes it second to the base, whose scheme and host checks run
        /// before the slug is read; parsing here also fills UuId.
        /// </summary>
        protected BaseShowCollectionDeepLinkMessage(Uri uri, string uriHostAction) : base(uriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            if (!TryGetParameter(parameters, CollectionSlugParameter, out var collectionSlug))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{CollectionSlugParameter}' in the url: {uri.OriginalString}");
            }

            CollectionSlug = collectionSlug;
        }
    }
}
