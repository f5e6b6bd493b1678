/*
 * Builds display formatters for a workout tile's approximate duration, TSS and completion coins.
 * Each property read creates a new formatter from the stored model. TSS and coins are marked
 * hidden when their value is zero or less.
 */
namespace Sydenor.UI.Workout.Content
{
    using Sydenor.Backend.Workout.Model;
    using Sydenor.UI.Common.Formatting;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

    public class WorkoutFormatter
    {
        private readonly WorkoutTileViewModel                   data;
        public           ApiBaseFormatter ApproxDuration => new ApproxDuration(data.Duration);
        public           ApiBaseFormatter Tss            => new Tss(data.Tss) { ShouldShow     = data.Tss > 0 };
        public           ApiBaseFormatter Coins          => new Coins(data.CoinsForCompletion) { ShouldShow = data.CoinsForCompletion > 0 };

        public WorkoutFormatter(WorkoutTileViewModel data)
        {
            this.data = data;
        }
    }
}
