/*
 * Deep-link message for the "reject-event-invitation" host action. The base
 * EventInvitationDeepLinkMessage reads and checks the invitation id.
 */
using System;

namespace Sydenor.Backend.Event.Invitation.Deeplink
{
    public class RejectEventInvitationDeepLinkMessage : EventInvitationDeepLinkMessage
    {
        public const string UriHostAction = "reject-event-invitation";

        public RejectEventInvitationDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
