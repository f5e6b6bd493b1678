/*
 * Deep-link message for the "show-friends" host action; it hands the URI to the shared base
 * message and adds no parameters.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Friend.DeepLink
{
    public class ShowFriendsDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-friends";
        
        public ShowFriendsDeepLinkMessage(Uri uri) : base(UriHostAction, uri) {
             
        }
    }
}
