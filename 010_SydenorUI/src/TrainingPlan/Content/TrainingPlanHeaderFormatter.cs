/*
 * Wraps a training plan header view model and exposes its duration, weekly workload and completion
 * coins as API formatters. Workload is passed in total hours, so 2 h 30 min becomes 2.5. The coins
 * formatter is hidden when the reward is zero or less.
 */
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.TrainingPlan.Content
{
    public class TrainingPlanHeaderFormatter
    {
        private readonly TrainingPlanHeaderViewModel data;

        public TrainingPlanHeaderFormatter(TrainingPlanHeaderViewModel data)
        {
            this.data = data;
        }

        public ApiBaseFormatter Duration => new Calendar(data.ExpectedPlanDuration);

        public ApiBaseFormatter Workload => new Workload(data.AverageWorkloadPerWeek.TotalHours);

        public ApiBaseFormatter Coins => new Coins(data.CoinsForCompletion)
                                         {
                                             ShouldShow = data.CoinsForCompletion > 0
                                         };
    }
}
