/*
 * Message for the show-garage link, accepted on scheme and host with no query parsing.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowGarageDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-garage";
        public ShowGarageDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
