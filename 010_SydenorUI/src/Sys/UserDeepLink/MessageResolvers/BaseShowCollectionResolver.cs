/*
 * Generic resolver for collection deep links: a message derived from
 * BaseShowCollectionDeepLinkMessage opens the collection detail screen for its slug and type, and
 * the navigation task is started without being awaited.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class BaseShowCollectionResolver<T> : DeepLinkMessageResolverBase<T>
        where T : BaseShowCollectionDeepLinkMessage
    {
        protected override void Resolve(T message)
        {
            AddressRedirectionDeeplinkResolver.GoToCollectionDetail(message.CollectionSlug, message.CollectionType).AsyncCall();
        }
    }
}
