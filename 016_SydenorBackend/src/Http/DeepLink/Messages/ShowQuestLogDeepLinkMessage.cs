/*
 * Message for the show-quest-log link, built from scheme and host with no parameters.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowQuestLogDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-quest-log";

        public ShowQuestLogDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
