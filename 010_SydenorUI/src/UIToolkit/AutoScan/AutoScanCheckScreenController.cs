/*
 * Guides trainer setup through an autoscan and then sends the user on based on the result. The
 * scan screen reports back through OnAutoscanFinished. A cancel goes to manual device selection, a
 * found controllable trainer shows the connected view, and no trainer clears the slot and shows
 * the error view. Manual selection offers a first ride, which leads into the tutorial unless a
 * feature flag turns tutorials off.
 */
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Device;

namespace Sydenor.UI.UIToolkit.AutoScan
{
    public class AutoScanCheckScreenController : UitkScreenController
    {
        private AutoScanCheckScreen screen;

        private DeviceSetManager deviceSetManager;
        private IFeatureFlagManager featureFlagManager;
        private IUserSettingsManager userSettingsManager;
        private TrainingManager trainingManager;

        protected override void Awake()
        {
            base.Awake();
            screen = baseScreen as AutoScanCheckScreen;
            deviceSetManager = IoC.Get<DeviceSetManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            trainingManager = IoC.Get<TrainingManager>();
            // Adds a BLE permission controller to the same game object as this screen controller.
            gameObject.AddComponent<BlePermissionController>();
        }

        public void StartAutoscan()
        {
            AutoscanScreen autoscanScreen = Screens.Create<AutoscanScreen>();
            // Passing a finish callback makes the autoscan screen hand control back here instead
            // of opening its default devices screen.
            autoscanScreen.Set(AutoscanStartFromType.TrainerSetup, null, OnAutoscanFinished);
            Screens.Push(autoscanScreen);
        }

        private void OnAutoscanFinished(bool cancelled)
        {
            if (cancelled)
            {
                // A cancelled or skipped scan falls back to choosing devices by hand.
                SelectManually();
                return;
            }

            // The scan counts as successful only if it filled the cyclingcontrollable source of
            // the device set.
            AbstractDevice trainer
                = deviceSetManager.DeviceSet.GetSource(DeviceSourceType.CyclingControllable);
            if (trainer != null)
            {
                screen.ShowConnectedView(trainer.Name);
                return;
            }

            // With no trainer found, the slot is cleared and the devices are released before the
            // error view is shown.
            RemoveDevice();
            screen.ShowErrorView();
        }

        public void StartFirstRide()
        {
            // When the TutorialsOff flag is set, starting the first ride only closes this screen.
            if (featureFlagManager.GetBool(FeatureFlag.TutorialsOff))
            {
                Close();
                return;
            }
            
            UIController.Instance.AppCommandDispatcher.Dispatch(
                new StartTutorialCommand()
            );
        }

        public void Close()
        {
            screen.Close();
        }

        public void SelectManually()
        {
            RemoveDevice();
            screen.Close();

            var devicesScreen = Screens.Create<DevicesScreen>();
            // Example: the "ride-tutorial-completed" flag is not true and there are 0 trainings,
            // so Start Ride is offered; any existing training hides it.
            bool showStartRide = !userSettingsManager.GetRemoteSettings().IsFlagTrue(
                                     "ride-tutorial-completed"
                                 )
                                 && trainingManager.Trainings.Count == 0;
            devicesScreen.ShowStartRide = showStartRide;
            devicesScreen.OnSaveAndClose = (isReadyToRide) =>
            {
                // The tutorial starts only if the devices screen reports it is ready to ride and
                // Start Ride was offered.
                if (isReadyToRide && showStartRide)
                {
                    StartFirstRide();
                }
            };

            Screens.Push(devicesScreen);
        }

        private void RemoveDevice()
        {
            // Empties the controllable trainer slot, then releases the devices that were removed
            // from the set.
            deviceSetManager.SetSource(DeviceSourceType.CyclingControllable, null);
            deviceSetManager.ReleaseRemovedDevices();
        }
    }
}
