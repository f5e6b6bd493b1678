/*
 * Describes the club challenge members screen as an address with the challenge id stored under
 * "challenge-id", the same key the leaderboard address uses.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.ClubChallenge.Content
{
    public class ClubChallengeMembersScreenAddress : BaseScreenAddress
    {
        public const string ChallengeIdParamName = "challenge-id";

        public string ChallengeId { get; }

        /// <summary>
        /// The constructor does not assign this property, so it keeps the enum's default value.
        /// </summary>
        public ClubChallengePhase ChallengePhase { get; }

        /// <summary>
        /// Only the screen type, with no parameters.
        /// </summary>
        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ClubChallengeMembersScreen);

        public ClubChallengeMembersScreenAddress(string challengeId) : base(ScreenType.ClubChallengeMembersScreen, AddressParameters.Builder()
            .Add(key: ChallengeIdParamName, challengeId)
            .Build())
        {
            ChallengeId = challengeId;
        }
    }
}
