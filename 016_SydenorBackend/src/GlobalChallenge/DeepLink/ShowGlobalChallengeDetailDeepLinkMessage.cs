/*
 * Deep-link message whose action host is fixed to UriHostAction; that constant and the incoming
 * Uri go to the base message unchanged.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using System;

namespace Sydenor.Backend.GlobalChallenge.DeepLink
{
    public class ShowGlobalChallengeDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-global-challenge";

        public ShowGlobalChallengeDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
