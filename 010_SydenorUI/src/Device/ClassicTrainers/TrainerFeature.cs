/*
 * Holds one features-list row: which trainer feature it is, its display name, and its mutable
 * chosen value.
 */
namespace Sydenor.UI.Device.ClassicTrainers
{
	public class TrainerFeature
	{
		public TrainerFeatureType TrainerFeatureType { get; }

		public string FeatureName { get; }

		public string SelectedValue { get; set; }

		public TrainerFeature(TrainerFeatureType trainerFeatureType, string featureName, string selectedValue = null)
		{
			TrainerFeatureType = trainerFeatureType;
			FeatureName = featureName;
			SelectedValue = selectedValue;
		}
	}
}
