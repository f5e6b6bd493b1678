/*
 * Deep-link message for the "reject-friend-request" action; the base class takes the required
 * friend request id from the URI.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Friend.Request.Deeplink
{
    public class RejectFriendRequestDeepLinkMessage : FriendRequestDeepLinkMessage
    {
        public const string UriHostAction = "reject-friend-request";

        public RejectFriendRequestDeepLinkMessage(Uri uri)
            : base(UriHostAction, uri) {

        }
    }
}
