/*
 * Serializable header data for weekly goals: the goal and completed counts, the deadline, and the
 * experience and coins paid for full completion.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.WeeklyGoals
{
    [Serializable]
    public class WeeklyGoalsHeaderViewModelContractData: IContentViewModelContractData
    {
        public int GoalsCount { get; set; }

        public int CompletedGoalsCount { get; set; }

        public DateTime AvailableTo { get; set; }

        public int FullCompletionRewardExperience { get; set; }

        public int FullCompletionRewardCoins { get; set; }

        /// <summary>
        /// DateTime is a value type, so this holds DateTime.MinValue if never set.
        /// </summary>
        public DateTime FullCompletionCompletedAt { get; set; }

        public bool FullCompletionIsClaimable { get; set; }
    }
}
