/*
 * Message for the show-weekly-goals link, valid on scheme and host with nothing parsed.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowWeeklyGoalsDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-weekly-goals";

        public ShowWeeklyGoalsDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
