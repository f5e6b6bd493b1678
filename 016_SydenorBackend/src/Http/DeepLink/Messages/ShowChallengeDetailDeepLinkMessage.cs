/*
 * Message for a challenge detail link; it requires a non-blank challenge-id and keeps it as
 * unparsed text.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowChallengeDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-challenge-detail";
        
        private const string ChallengeIdParameterCaption = "challenge-id";

        public string ChallengeId { get; }
        
        public ShowChallengeDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // The id is not parsed as a number, so any non-blank text, such as "abc", is accepted.
            if (!TryGetParameter(parameters, ChallengeIdParameterCaption, out var challengeId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{ChallengeIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.ChallengeId = challengeId;
        }
    }
}
