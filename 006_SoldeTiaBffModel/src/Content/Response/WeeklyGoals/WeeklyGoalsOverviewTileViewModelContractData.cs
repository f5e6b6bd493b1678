/*
 * Groups the weekly goals with their full-completion reward for one overview tile, plus a flag
 * asking for the detail tile view.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.WeeklyGoals
{
    [Serializable]
    public class WeeklyGoalsOverviewTileViewModelContractData : IContentViewModelContractData
    {
        public List<WeeklyGoalContractData> Goals { get; set; }

        public WeeklyGoalsFullCompletionRewardContractData Reward { get; set; }

        public bool UseDetailTileView { get; set; }
    }
}
