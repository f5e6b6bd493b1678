/*
 * Message for the connect-strava link; it is valid on scheme and host alone, so UuId stays null.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ConnectStravaDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "connect-strava";
        public ConnectStravaDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
