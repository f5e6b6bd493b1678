/*
 * Message for the open-app link, carrying nothing beyond the scheme and host its base checks.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class OpenAppDeepLinkMessage: BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "open-app";
        public OpenAppDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
