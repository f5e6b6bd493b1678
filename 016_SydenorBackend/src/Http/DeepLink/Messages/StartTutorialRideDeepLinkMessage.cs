/*
 * Message for the start-tutorial-ride link; it needs no parameters, so UuId stays null.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class StartTutorialRideDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "start-tutorial-ride";
        
        public StartTutorialRideDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
