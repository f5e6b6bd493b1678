using Sydenor.Backend.Route.DeepLink;
using Sydenor.UI.Sys.UserDeepLink.MessageResolvers;

namespace Sydenor.UI.Route.DeepLink
{
    /// <summary>
    /// All lookup and navigation for route collections is done by the base resolver.
    /// </summary>
    public class ShowRouteCollectionResolver : BaseShowCollectionResolver<ShowRouteCollectionDeepLinkMessage>
    {
        // empty, we handle everything in base
    }
}
