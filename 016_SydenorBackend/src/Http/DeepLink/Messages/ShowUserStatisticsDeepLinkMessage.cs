/*
 * Message for the show-user-statistics link; its query is not read, so UuId remains null.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowUserStatisticsDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-user-statistics";

        public ShowUserStatisticsDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
