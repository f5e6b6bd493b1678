/*
 * Message for the show-riders-portal link; only the scheme and host checks of the base apply.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowRidersPortalDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-riders-portal";

        public ShowRidersPortalDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
