/*
 * Chooses which challenges appear in the report and builds a view model for each one against the
 * same ride activities.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportChallengesViewModel
    {
        public IReadOnlyList<ProgressReportChallengeViewModel> Challenges { get; }
        public bool HasChallenges => Challenges is { Count: > 0 };
        public bool HasProgressInRide => HasChallenges && Challenges.Any(x => x.HasProgressInRide);

        public ProgressReportChallengesViewModel(IEnumerable<ChallengeContractData> challenges,
            IReadOnlyList<ProgressReportActivity> activities)
        {
            // Keeps only active challenges the user has joined or is working on, sorted by soonest
            // end. The stable descending sort then moves those with progress in this ride ahead,
            // keeping end-date order within each group.
            Challenges = challenges
                .Where(c => c.Status == ChallengeContractStatus.Active &&
                            c.UserStatus is ChallengeContractUserStatus.Joined
                                or ChallengeContractUserStatus.InProgress)
                .OrderBy(c => c.EndDateTime)
                .Select(c => new ProgressReportChallengeViewModel(c, activities))
                .OrderByDescending(c => c.HasProgressInRide)
                .ToList();
        }
    }
}
