/*
 * Message for registering to a challenge; a non-blank challenge-id is required and is kept as
 * text.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class RegisterToChallengeDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "register-challenge";
        
        private const string ChallengeIdParameterCaption = "challenge-id";
        
        public string ChallengeId { get; }
        
        public RegisterToChallengeDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // A missing, empty or whitespace challenge-id throws here, so a built message always
            // holds a usable id.
            if (!TryGetParameter(parameters, ChallengeIdParameterCaption, out var challengeId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{ChallengeIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.ChallengeId = challengeId;
        }
    }
}
