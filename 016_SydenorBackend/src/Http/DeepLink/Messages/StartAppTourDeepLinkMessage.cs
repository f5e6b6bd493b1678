/*
 * Message for the start-app-tour link, checked only for scheme and host.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class StartAppTourDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "start-app-tour";

        public StartAppTourDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
