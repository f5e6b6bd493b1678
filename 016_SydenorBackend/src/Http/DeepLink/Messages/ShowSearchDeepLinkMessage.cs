/*
 * Message for the show-search link, taking no parameters beyond the base checks.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowSearchDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-search";

        public ShowSearchDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
