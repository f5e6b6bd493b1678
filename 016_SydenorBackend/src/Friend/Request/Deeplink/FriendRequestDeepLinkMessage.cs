/*
 * Shared base for friend request deep links that reads the required request id from the parameters
 * parsed out of the URI.
 */
using System;

namespace Sydenor.Backend.Friend.Request.Deeplink
{
    public abstract class FriendRequestDeepLinkMessage : Http.DeepLink.Messages.BaseSydenorDeepLinkMessage
    {
        private const string FriendRequestIdParameterCaption = "friend-request-id";

        public string FriendRequestId { get; }

        protected FriendRequestDeepLinkMessage(string uriHostAction, Uri uri) : base(uriHostAction, uri) {
            // A link without a "friend-request-id" parameter throws ArgumentException during
            // construction, so no message is created without one.
            if (!TryGetParameter(ParseParametersFromUri(uri), FriendRequestIdParameterCaption, out string parameterValue)) {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'.Missing parameter: '{FriendRequestIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.FriendRequestId = parameterValue;
        }
    }
}
