/*
 * Shared base for invitation deep-link messages. It passes the host action on to
 * BaseSydenorDeepLinkMessage and requires an "event-invitation-id" parameter in the URI, which it
 * exposes as EventInvitationId.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Event.Invitation.Deeplink
{
    public abstract class EventInvitationDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        private const string EventInvitationIdParameterCaption = "event-invitation-id";

        public string EventInvitationId { get; }
        
        protected EventInvitationDeepLinkMessage(string uriHostAction, Uri uri)
            : base(uriHostAction, uri)
        {
            // A missing parameter throws an ArgumentException naming the host and the full URL, so
            // derived accept and reject messages cannot be built without an id.
            if (!TryGetParameter(
                ParseParametersFromUri(uri), EventInvitationIdParameterCaption, out var eventInvitationId))
            {
                throw new ArgumentException(
                    "Cannot process deeplink: '" +
                    uri.Host +
                    "'." +
                    "Missing parameter: 'event-invitation-id' in the url: " +
                    uri.OriginalString);
            }

            EventInvitationId = eventInvitationId;
        }
    }
}
