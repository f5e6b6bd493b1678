/*
 * Maps each main training stat indicator type to the vector image path of its icon.
 */
#region

using Sydenor.Backend.Training.Customization;

#endregion

namespace Sydenor.UI.Training.Customization
{
    public static class TrainingIconExtensions
	{
		public static string GetIconPath(this TrainingStatsMainIndicatorType type)
		{
			// PowerPerWeight and Calories share the fire icon, and any value not listed here falls
			// to the power icon, so a new enum member shows that icon until it gets its own case.
			return type switch
				   {
					   TrainingStatsMainIndicatorType.Speed => "Images/Vector/icon-speed",
					   TrainingStatsMainIndicatorType.HeartRate => "Images/Vector/icon-heart-rate",
					   TrainingStatsMainIndicatorType.Cadence => "Images/Vector/icon-cadence",
					   TrainingStatsMainIndicatorType.PowerPerWeight => "Images/Vector/icon-fire",
					   TrainingStatsMainIndicatorType.Calories => "Images/Vector/icon-fire",
					   TrainingStatsMainIndicatorType.Distance => "Images/Vector/icon-distance",
					   TrainingStatsMainIndicatorType.Elevation => "Images/Vector/icon-elevation",
					   _ => "Images/Vector/icon-power"
				   };
		}
	}
}
