/*
 * Describes the club challenge leaderboard screen as an address that carries the challenge id
 * under the key "challenge-id".
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.ClubChallenge.Content
{
    public class ClubChallengeLeaderboardScreenAddress : BaseScreenAddress
    {
        public const string ChallengeIdParamName = "challenge-id";

        public string ChallengeId { get; }

        /// <summary>
        /// Carries only the screen type and no challenge id parameter.
        /// </summary>
        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ClubChallengeLeaderboardScreen);

        /// <summary>
        /// The id goes into the address parameters and is also kept in ChallengeId, so the same
        /// value is held in both places.
        /// </summary>
        public ClubChallengeLeaderboardScreenAddress(string challengeId) : base(ScreenType.ClubChallengeLeaderboardScreen, AddressParameters.Builder()
            .Add(key: ChallengeIdParamName, challengeId)
            .Build())
        {
            ChallengeId = challengeId;
        }
    }
}
