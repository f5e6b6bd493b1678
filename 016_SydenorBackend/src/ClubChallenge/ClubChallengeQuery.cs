/*
 * Query parameters for GetClubChallengesAsync; the manager converts SortBy and SortOrder to query
 * values and sends the rest unchanged.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.ClubChallenge
{
    public class ClubChallengeQuery
    {
        public string ChallengeIds { get; set; }
        public ClubChallengeState? State { get; set; }
        public SortBy SortBy { get; set; }
        public SortOrder SortOrder { get; set; }
        public int Offset { get; set; }
        public int Limit { get; set; }
    }
}
