/*
 * Message for the show-career link; no query parameters are read, so UuId stays null.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowCareerDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-career";
        public ShowCareerDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
