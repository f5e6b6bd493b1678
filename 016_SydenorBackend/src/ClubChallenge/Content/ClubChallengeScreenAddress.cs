/*
 * Describes the club challenge detail screen as an address whose id parameter key is
 * "club-challenge-id", unlike the "challenge-id" key used by the leaderboard and members
 * addresses.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.ClubChallenge.Content
{
    public class ClubChallengeScreenAddress : BaseScreenAddress
    {
        public const string ChallengeIdParamName = "club-challenge-id";

        public string ChallengeId { get; }

        /// <summary>
        /// Carries the detail screen type without an id.
        /// </summary>
        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ClubChallengeDetailScreen);

        public ClubChallengeScreenAddress(string challengeId) : base(ScreenType.ClubChallengeDetailScreen, AddressParameters.Builder()
            .Add(key: ChallengeIdParamName, challengeId)
            .Build())
        {
            ChallengeId = challengeId;
        }
    }
}
