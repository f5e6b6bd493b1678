/*
 * Deep-link message for the "accept-friend-request" action; the base class takes the required
 * friend request id from the URI.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Friend.Request.Deeplink
{
    public class AcceptFriendRequestDeepLinkMessage : FriendRequestDeepLinkMessage
    {
        public const string UriHostAction = "accept-friend-request";

        public AcceptFriendRequestDeepLinkMessage(Uri uri)
            : base(UriHostAction, uri) {

        }
    }
}
