/*
 * Deep-link message for the "show-event-detail" host action. The constructor reads the
 * "event-session-id" parameter from the URI and exposes it as EventSessionId.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Event.Deeplink
{
    public class ShowEventDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-event-detail";
        private const string EventSessionIdParameterCaption = "event-session-id";
        
        public string EventSessionId { get; }

        public ShowEventDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            // If the parameter is absent, construction fails with an ArgumentException naming the
            // host and the full URL, so no message exists without a parameter value.
            if (!TryGetParameter(
                ParseParametersFromUri(uri), EventSessionIdParameterCaption, out var eventSessionId))
            {
                throw new ArgumentException(
                    "Cannot process deeplink: '" +
                    uri.Host +
                    "'." +
                    "Missing parameter: 'event-session-id' in the url: " +
                    uri.OriginalString);
            }

            EventSessionId = eventSessionId;
        }
    }
}
