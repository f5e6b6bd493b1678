/*
 * Address for a community detail screen, built like the club detail address. The community id is
 * always added, while the feed post and comment ids are optional and go through AddIfNotNull. Any
 * names the screen type with no parameters, for use where no specific community applies.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Social.Content {
    public class CommunityDetailScreenAddress : BaseScreenAddress {
        public const string CommunityIdParamName = "community-id";
        public const string FeedPostParamName = "feed-post-id";
        public const string FeedCommentParamName = "feed-comment-id";

        public string CommunityId { get; }
        public string FeedPostId { get; }
        public string FeedCommentId { get; }

        /// <summary>
        /// For example, ("k9", "p2") yields community-id=k9 and feed-post-id=p2, and no comment
        /// parameter.
        /// </summary>
        public CommunityDetailScreenAddress(string communityId, string feedPostId = null, string feedCommentId = null)
            : base(ScreenType.CommunityDetailScreen, AddressParameters.Builder().Add(CommunityIdParamName, communityId)
                .AddIfNotNull(FeedPostParamName, feedPostId)
                .AddIfNotNull(FeedCommentParamName, feedCommentId)
                .Build()) {
            CommunityId = communityId;
            FeedPostId = feedPostId;
            FeedCommentId = feedCommentId;
        }

        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.CommunityDetailScreen);
    }
}
