/*
 * Message for the show-club-challenge-detail link; a non-blank challenge-id is required, and
 * construction throws without it.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowClubChallengeDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-club-challenge-detail";

        private const string ChallengeIdParameterCaption = "challenge-id";

        public string ChallengeId { get; }

        public ShowClubChallengeDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // The parameter shares its name with other challenge links, but this class only
            // accepts its own host.
            if (!TryGetParameter(parameters, ChallengeIdParameterCaption, out var challengeId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{ChallengeIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.ChallengeId = challengeId;
        }
    }
}
