/*
 * Message for the show-dashboard link; it has no parameters, and only scheme and host are checked.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowDashboardDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-dashboard";
        public ShowDashboardDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
