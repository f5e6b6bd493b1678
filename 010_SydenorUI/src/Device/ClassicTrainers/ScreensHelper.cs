/*
 * Runs the two-step classic trainer picker: a brand screen seeded from the bike device set's
 * current trainer, then a features screen pushed on top when the brand screen confirms. Confirming
 * features closes both screens, writes tire size and trainer parameters back to the bike device
 * set when one exists, and calls finalAction. Cancelling on either screen closes only that screen,
 * and finalAction is not called.
 */
using System;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public static class ScreensHelper
    {
        public static void ShowClassicTrainerSelectionScreen(DeviceSetManager deviceSetManager, Action finalAction)
        {
            if (finalAction == null)
            {
                // Checked before any screen is built, so a null callback fails at once instead of
                // after the user has gone through both screens.
                throw new ArgumentNullException(nameof(finalAction));
            }

            var classicTrainerHelper = CreateClassicTrainerHelper(deviceSetManager);

            var brandScreen = SelectTrainerBrandScreen.CreateScreen(classicTrainerHelper);
            brandScreen.Controller.OkAction = (trainer) =>
            {
                var featuresScreen = SelectTrainerFeaturesScreen.CreateScreen(trainer);
                featuresScreen.Controller.OkAction = (finalClassicTrainerHelper) =>
                {
                    featuresScreen.Close();
                    brandScreen.Close();

                    var bikeSet = deviceSetManager.BikeDeviceSet;
                    if (bikeSet != null)
                    {
                        bikeSet.TireSize = finalClassicTrainerHelper.TireSize;
                        bikeSet.ClassicTrainer = finalClassicTrainerHelper.ClassicTrainerParameters;
                    }

                    finalAction();
                };

                featuresScreen.Controller.CancelAction = () =>
                {
                    featuresScreen.Close();
                };
                Screens.Push(featuresScreen);
            };
            brandScreen.Controller.CancelAction = () =>
            {
                brandScreen.Close();
            };
            Screens.Push(brandScreen);
        }

        public static ClassicTrainerHelper CreateClassicTrainerHelper(DeviceSetManager deviceSetManager)
        {
            // The null-conditional chain leaves every field null when there is no bike set or no
            // classic trainer, so the picker starts with no prior choice.
            return new ClassicTrainerHelper()
            {
                Brand = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.Brand,
                Name = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.Name,
                ResistanceLevel = deviceSetManager.BikeDeviceSet?.ClassicTrainer?.ResistanceLevel,
                TireSize = deviceSetManager.BikeDeviceSet?.TireSize,
            };
        }
    }
}
