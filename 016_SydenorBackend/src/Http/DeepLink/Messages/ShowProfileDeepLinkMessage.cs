/*
 * Message for the show-profile link; no query is parsed, so UuId stays null.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowProfileDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-profile";
        public ShowProfileDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
