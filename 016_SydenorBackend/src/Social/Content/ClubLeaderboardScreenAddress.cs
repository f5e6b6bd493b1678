/*
 * Address for a club leaderboard screen, with the club id as its only parameter. Any stands for
 * the screen type without an id.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Social.Content {
    public class ClubLeaderboardScreenAddress : BaseScreenAddress {
        public const string ClubIdParamName = "club-id";

        public string ClubId { get; }

        public ClubLeaderboardScreenAddress(string clubId) : base(ScreenType.ClubLeaderboardScreen,
            AddressParameters.Builder()
                .Add(ClubIdParamName, clubId)
                .Build()) {
            ClubId = clubId;
        }

        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ClubLeaderboardScreen);
    }
}
