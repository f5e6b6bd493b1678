/*
 * Wraps one training plan view model and turns its fields into tile attribute formatters: duration
 * from the expected plan length, workload from average weekly hours, experience, and coins.
 */
using SoldeTia.Bff.Model.Content.Response;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;


namespace Sydenor.UI.TrainingPlan.Content
{
    public class TrainingPlanTileFormatter
    {
        private readonly TrainingPlanTileViewModel data;

        public TrainingPlanTileFormatter(TrainingPlanTileViewModel data)
        {
            this.data = data;
        }

        public ApiBaseFormatter Duration =>
            new Calendar(data.ExpectedPlanDuration);

        public ApiBaseFormatter Workload =>
            new Workload(data.AverageWorkloadPerWeek.TotalHours);

        /// <summary>
        /// Built with zero and ShouldShow false, so the experience attribute is always hidden.
        /// </summary>
        public ApiBaseFormatter Xp =>
            new Experience(0)
            {
                ShouldShow = false,
            };

        public ApiBaseFormatter Coins =>
            new Coins(data.CoinsForCompletion)
            {
                ShouldShow = data.CoinsForCompletion > 0,
            };
    }
}
