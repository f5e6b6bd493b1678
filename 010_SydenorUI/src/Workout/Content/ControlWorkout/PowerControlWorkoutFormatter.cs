/*
 * Gives power control workouts a coins-per-minute formatter, newly built with 7 on each access.
 */
namespace Sydenor.UI.Workout.Content.ControlWorkout
{
    using Sydenor.UI.Common.Formatting;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

    public static class PowerControlWorkoutFormatter
    {
        public static ApiBaseFormatter CoinsPerMinute => new CoinsPerMinute(7);
    }
}
