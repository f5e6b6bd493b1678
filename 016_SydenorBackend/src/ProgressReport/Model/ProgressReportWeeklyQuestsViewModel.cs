/*
 * Turns the server's weekly quests into view models for the progress report, each wrapped in
 * WeeklyGoalData. The same activities go to every quest, or null outside an after-ride report, so
 * each quest adds the ride's gain by its own type.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.WeeklyGoal.Model;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportWeeklyQuestsViewModel
    {
        public IReadOnlyList<ProgressReportWeeklyQuestViewModel> Quests { get; }
        /// <summary>
        /// Quests is never null, so this is false only for an empty list.
        /// </summary>
        public bool HasQuests => Quests is { Count: > 0 };

        /// <summary>
        /// Quests keep the server's order; a null list gives no quests. activities as in
        /// ProgressReportWeeklyQuestViewModel.
        /// </summary>
        public ProgressReportWeeklyQuestsViewModel(IEnumerable<WeeklyGoalContractData> quests,
            IReadOnlyList<ProgressReportActivity> activities = null)
        {
            Quests = (quests ?? Enumerable.Empty<WeeklyGoalContractData>())
                .Select(q => new ProgressReportWeeklyQuestViewModel(new WeeklyGoalData(q), activities))
                .ToList();
        }
    }
}
