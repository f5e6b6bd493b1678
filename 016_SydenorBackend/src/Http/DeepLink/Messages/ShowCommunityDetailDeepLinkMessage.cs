/*
 * Message for a community detail link. community-id is required, while feed-post-id and
 * feed-comment-id are optional and stay null when missing or blank.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowCommunityDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-community-detail";

        private const string CommunityIdParameterCaption = "community-id";
        private const string FeedPostParameterCaption = "feed-post-id";
        private const string FeedCommentParameterCaption = "feed-comment-id";

        public string CommunityId { get; }
        public string FeedPostId { get; }
        public string FeedCommentId { get; }

        public ShowCommunityDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // Only a missing or blank community-id throws; the two feed ids that follow are purely
            // optional.
            if (!TryGetParameter(parameters, CommunityIdParameterCaption, out var communityId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{CommunityIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            // The post and comment ids are read independently, so either can be present without
            // the other.
            if (TryGetParameter(parameters, FeedPostParameterCaption, out var feedPostId))
            {
                this.FeedPostId = feedPostId;
            }

            if (TryGetParameter(parameters, FeedCommentParameterCaption, out var feedCommentId))
            {
                this.FeedCommentId = feedCommentId;
            }

            this.CommunityId = communityId;
        }
    }
}
