/*
 * Carries weekly goals as table content; Data has no initialiser, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.WeeklyGoals
{
    [Serializable]
    public class WeeklyGoalsTableViewModelContractData : IContentViewModelContractData
    {
        public List<WeeklyGoalContractData> Data { get; set; }
    }
}
