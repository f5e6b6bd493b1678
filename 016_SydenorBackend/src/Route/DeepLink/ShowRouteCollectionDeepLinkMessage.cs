/*
 * Represents a "show-route-collection" deep link and hands the URI and that host action to the
 * shared collection message, reporting "Route" as the collection type.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Route.DeepLink
{
    public class ShowRouteCollectionDeepLinkMessage : BaseShowCollectionDeepLinkMessage
    {
        public const string UriHostAction = "show-route-collection";
        public override string CollectionType => "Route";

        public ShowRouteCollectionDeepLinkMessage(
            Uri uri) : base(uri, UriHostAction)
        {
        }
    }
}
