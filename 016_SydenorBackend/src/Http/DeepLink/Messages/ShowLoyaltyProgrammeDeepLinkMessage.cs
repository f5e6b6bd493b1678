/*
 * Message for the show-loyalty-programme link; the base accepts it on scheme and host alone.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowLoyaltyProgrammeDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-loyalty-programme";

        public ShowLoyaltyProgrammeDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
