/*
 * Message for the buy-subscription link; it reads no parameters beyond the base scheme and host
 * checks.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class BuySubscriptionDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "buy-subscription";
        
        public BuySubscriptionDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
