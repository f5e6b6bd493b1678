/*
 * Pushes the community detail screen for the linked community and forwards the feed post and
 * comment ids unchecked. A null message or an empty community id stops the link before anything is
 * pushed.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Social.Content;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowCommunityDetailResolver : DeepLinkMessageResolverBase<ShowCommunityDetailDeepLinkMessage>
    {
        protected override void Resolve(ShowCommunityDetailDeepLinkMessage message)
        {
            if (string.IsNullOrEmpty(message?.CommunityId))
            {
                return;
            }

            Screens.Push(new CommunityDetailScreenAddress(message.CommunityId, message.FeedPostId, message.FeedCommentId));
        }
    }
}
