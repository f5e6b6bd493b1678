/*
 * Message for the show-challenges link, valid on scheme and host alone with no parameters read.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowChallengesDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-challenges";

        public ShowChallengesDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
