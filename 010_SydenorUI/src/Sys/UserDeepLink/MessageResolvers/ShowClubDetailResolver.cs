/*
 * Pushes the club detail screen for the linked club and passes the feed post and comment ids
 * through without checking them. A missing club id makes the link do nothing.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Social.Content;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowClubDetailResolver : DeepLinkMessageResolverBase<ShowClubDetailDeepLinkMessage>
    {
        protected override void Resolve(ShowClubDetailDeepLinkMessage message)
        {
            if (string.IsNullOrEmpty(message?.ClubId))
            {
                return;
            }

            Screens.Push(new ClubDetailScreenAddress(message.ClubId, message.FeedPostId, message.FeedCommentId));
        }
    }
}
