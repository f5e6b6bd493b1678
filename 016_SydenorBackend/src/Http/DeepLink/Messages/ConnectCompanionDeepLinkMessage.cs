/*
 * Message for the connect-companion link, accepted whenever scheme and host match; its query is
 * never parsed.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ConnectCompanionDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "connect-companion";
        public ConnectCompanionDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
