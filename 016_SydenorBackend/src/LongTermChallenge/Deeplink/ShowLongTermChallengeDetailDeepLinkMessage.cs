/*
 * A deep link message matched by the host action "show-long-term-challenge"; the base class
 * receives that action along with the incoming URI.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.LongTermChallenge.Deeplink
{
    public class ShowLongTermChallengeDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-long-term-challenge";

        public ShowLongTermChallengeDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
