/*
 * Builds display formatters for a workout header's duration, TSS and completion coins. Every
 * access creates a new formatter. TSS and coins are hidden unless positive.
 */
namespace Sydenor.UI.Workout.Content
{
    using Sydenor.Backend.Workout.Model;
    using Sydenor.UI.Common.Formatting;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

    public class WorkoutHeaderFormatter
    {
        private readonly WorkoutHeaderViewModel data;
        public ApiBaseFormatter Duration => new Duration(data.Duration);
        public ApiBaseFormatter Tss      => new Tss(data.Tss) { ShouldShow      = data.Tss > 0 };
        public ApiBaseFormatter Coins    => new Coins(data.CoinsForCompletion) { ShouldShow = data.CoinsForCompletion > 0 };

        public WorkoutHeaderFormatter(WorkoutHeaderViewModel data)
        {
            this.data = data;
        }
    }
}
