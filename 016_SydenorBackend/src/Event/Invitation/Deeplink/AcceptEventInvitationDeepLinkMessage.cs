/*
 * Deep-link message for the "accept-event-invitation" host action. EventInvitationDeepLinkMessage
 * reads and checks the invitation id.
 */
using System;

namespace Sydenor.Backend.Event.Invitation.Deeplink
{
    public class AcceptEventInvitationDeepLinkMessage : EventInvitationDeepLinkMessage
    {
        public const string UriHostAction = "accept-event-invitation";

        public AcceptEventInvitationDeepLinkMessage(Uri uri)
            : base(UriHostAction, uri)
        {
        }
    }
}
