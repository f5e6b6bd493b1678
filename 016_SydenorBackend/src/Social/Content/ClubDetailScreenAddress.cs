/*
 * Describes the club detail screen as an address whose parameters carry the club id and, when
 * given, a feed post and a comment. The ids are also kept as typed properties. Any is a
 * parameterless address of the same screen type.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Social.Content {
    public class ClubDetailScreenAddress : BaseScreenAddress {
        public const string ClubIdParamName = "club-id";
        public const string FeedPostParamName = "feed-post-id";
        public const string FeedCommentParamName = "feed-comment-id";

        public string ClubId { get; }
        public string FeedPostId { get; }
        public string FeedCommentId { get; }

        /// <summary>
        /// The club id always goes in through Add, while the post and comment ids go through
        /// AddIfNotNull. For example, ("c1", null, null) yields only club-id=c1.
        /// </summary>
        public ClubDetailScreenAddress(string clubId, string feedPostId = null, string feedCommentId = null)
            : base(ScreenType.ClubDetailScreen, AddressParameters.Builder()
                .Add(ClubIdParamName, clubId)
                .AddIfNotNull(FeedPostParamName, feedPostId)
                .AddIfNotNull(FeedCommentParamName, feedCommentId)
                .Build()) {
            ClubId = clubId;
            FeedPostId = feedPostId;
            FeedCommentId = feedCommentId;
        }

        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ClubDetailScreen);
    }
}
