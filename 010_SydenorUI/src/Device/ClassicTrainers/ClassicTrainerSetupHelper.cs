/*
 * Copies classic trainer settings between the bike device set and a ClassicTrainerHelper, in one
 * direction per method.
 */
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.DeviceSet;

namespace Sydenor.UI.Device.ClassicTrainers
{
	public static class ClassicTrainerSetupHelper
	{
		public static void SetTrainerHelperToDeviceSet(DeviceSetManager deviceSetManager, ClassicTrainerHelper classicTrainerHelper)
		{
			BikeDeviceSet bikeDeviceSet = deviceSetManager.BikeDeviceSet;
			// Without a bike device set the helper's values are dropped.
			if (bikeDeviceSet == null)
			{
				return;
			}

			bikeDeviceSet.TireSize = classicTrainerHelper.TireSize;
			bikeDeviceSet.ClassicTrainer = classicTrainerHelper.ClassicTrainerParameters;
		}

		public static ClassicTrainerHelper CreateClassicTrainerHelper(DeviceSetManager deviceSetManager)
		{
			// Each field stays null when the set or its trainer is missing.
			return new ClassicTrainerHelper
			{
				Brand = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.Brand,
				Name = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.Name,
				ResistanceLevel = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.ResistanceLevel,
				TireSize = deviceSetManager.BikeDeviceSet?.TireSize
			};
		}
	}
}
