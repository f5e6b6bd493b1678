/*
 * Exposes a coins-per-minute formatter; every read of the property constructs a new instance.
 */
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Workout.Content.ControlWorkout
{
	public static class ControlWorkoutFormatter
	{
		public static ApiBaseFormatter CoinsPerMinute => new CoinsPerMinute(7);
	}
}
