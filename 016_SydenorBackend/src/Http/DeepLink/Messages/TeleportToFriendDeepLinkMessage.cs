/*
 * Message for the teleport-to-friend link; it requires a non-blank firebase-uid, which is stored
 * in a publicly settable property.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class TeleportToFriendDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "teleport-to-friend";
        private const string FirebaseUIDParameterCaption = "firebase-uid";
        
        public string FirebaseUID { get; set; }

        public TeleportToFriendDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // An empty or whitespace firebase-uid fails here in the same way as a missing one, so
            // the property holds a non-blank value right after construction.
            if (!TryGetParameter(parameters, FirebaseUIDParameterCaption, out var firebaseUid))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{FirebaseUIDParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.FirebaseUID = firebaseUid;
        }
    }
}
