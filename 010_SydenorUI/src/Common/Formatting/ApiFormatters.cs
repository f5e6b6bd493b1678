/*
 * Bundles weekly goal data with the all-goals reward and exposes formatters for overall progress
 * and for total coins and experience.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.WeeklyGoal.Model;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Common.Formatting
{
    public static class ApiFormatters
    {
        public class WeeklyGoalsFormatter
        {
            private readonly List<WeeklyGoalData> data;
            private readonly AllGoalsRewardData rewardData;

            public WeeklyGoalsFormatter(List<WeeklyGoalData> data, AllGoalsRewardData rewardData)
            {
                this.data = data;
                this.rewardData = rewardData;
            }
            
            public ApiBaseFormatter Progress => new WeeklyGoalsProgress(data);
            /// <summary>
            /// Goals worth 10 and 20 coins plus a 50-coin bonus give 80; an empty list gives the
            /// bonus alone.
            /// </summary>
            public ApiBaseFormatter Coins => new Coins(data.Sum(x => x.CoinsForCompletion) + rewardData.CoinsForCompletion);
            public ApiBaseFormatter Experience => new Experience(data.Sum(x => x.ExperienceForCompletion) + rewardData.ExperienceForCompletion);
        }
    }
}
