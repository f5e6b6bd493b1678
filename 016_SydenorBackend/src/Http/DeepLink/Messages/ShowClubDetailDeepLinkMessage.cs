/*
 * Message for a club detail link. club-id is required, while feed-post-id and feed-comment-id are
 * optional and stay null when absent or blank.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowClubDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-club-detail";

        private const string ClubIdParameterCaption = "club-id";
        private const string FeedPostParameterCaption = "feed-post-id";
        private const string FeedCommentParameterCaption = "feed-comment-id";

        public string ClubId { get; }
        public string FeedPostId { get; }
        public string FeedCommentId { get; }

        public ShowClubDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // Only the club id can make construction throw; the optional ids are read afterwards
            // and never raise an error.
            if (!TryGetParameter(parameters, ClubIdParameterCaption, out var clubId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{ClubIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            // Each optional id is checked on its own, so a comment id can be set without a post
            // id.
            if (TryGetParameter(parameters, FeedPostParameterCaption, out var feedPostId))
            {
                this.FeedPostId = feedPostId;
            }

            if (TryGetParameter(parameters, FeedCommentParameterCaption, out var feedCommentId))
            {
                this.FeedCommentId = feedCommentId;
            }

            this.ClubId = clubId;
        }
    }
}
