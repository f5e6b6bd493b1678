/*
 * Drives the paired-devices screen. Views are registered per source type with AddView, and every
 * half second Update refreshes each registered view from the device assigned to that source. A
 * view with no device is cleared. Otherwise it gets the device's name, connection status, signal
 * strength, change-button text, a virtual shifting state and the current sample formatted in the
 * user's unit system. Change buttons open a scan screen, or for speed-to-power a trainer flow that
 * shows a warning toast while a power device is connected. The toast lives in one field, so only
 * one is shown; it is hidden when the power device goes or the screen is destroyed.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.Device.ClassicTrainers;
using Sydenor.UI.Device.Extensions;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class PairedDevicesScreenController : AppScreenController
    {
        private DeviceSetManager deviceSetManager;
        private TrainingManager trainingManager;
        private IFeatureFlagManager featureFlagManager;

        /// <summary>
        /// One view per source type. Dictionary.Add throws when a type is added twice, and types
        /// never added are skipped by Update and UpdateTrainer.
        /// </summary>
        private readonly Dictionary<DeviceSourceType, DeviceSourceViewBase> deviceSourceViews =
            new Dictionary<DeviceSourceType, DeviceSourceViewBase>();

        /// <summary>
        /// Assigned only in Awake; all value formatting uses this copy.
        /// </summary>
        private UnitSystem userUnitSystem;
        private TimeSpan updateTimestamp;

        private Toast notification;
        private CyclingPairedDevicesScreenBase screen;

        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("paired_devices");
            deviceSetManager = IoC.Get<DeviceSetManager>();
            trainingManager = IoC.Get<TrainingManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();

            IUserProfile user = IoC.Get<IUserProfileManager>().GetUser();
            userUnitSystem = user.UnitSystem;
            AddComponent<DeviceAdapterStatusController>();
            AddComponent<BlePermissionController>();

            screen = GetComponent<CyclingPairedDevicesScreenBase>();
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            // Trainer and tire data are refreshed here only, not in the half-second loop.
            UpdateTrainer();
        }

        protected void Update()
        {
            // Runs the refresh at most about twice per second, taking the timestamp after the
            // pass.
            if (Clock.SecondsSince(updateTimestamp) > 0.5)
            {
                Update(DeviceSourceType.CyclingCadence);
                Update(DeviceSourceType.CyclingPower);
                Update(DeviceSourceType.CyclingSpeedToPower);
                Update(DeviceSourceType.HeartRate);
                Update(DeviceSourceType.RemoteControl);
                Update(DeviceSourceType.CyclingControllable);
                updateTimestamp = Clock.Now;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Hides a toast that is still shown so it does not remain after the screen is gone.
            if (notification != null)
            {
                notification.Hide();
            }
        }

        public void AddView(DeviceSourceType type, DeviceSourceViewBase view)
        {
            deviceSourceViews.Add(type, view);
        }

        public void ChangeButtonAction(DeviceSourceType type)
        {
            // Every type except speed-to-power opens the scan screen for itself; types not listed
            // do nothing.
            switch (type)
            {
                case DeviceSourceType.HeartRate:
                    {
                        ShowScanScreen(type);
                        break;
                    }
                case DeviceSourceType.CyclingSpeedToPower:
                    {
                        ShowClassicTrainerSelectionScreen();
                        break;
                    }
                case DeviceSourceType.CyclingCadence:
                case DeviceSourceType.CyclingPower:
                case DeviceSourceType.CyclingControllable:
                    {
                        ShowScanScreen(type);
                        break;
                    }
                case DeviceSourceType.RemoteControl:
                    {
                        ShowScanScreen(type);
                        break;
                    }
                default:
                    break;
            }
        }

        public void StartFirstRide()
        {
            // With the FTUE flag on, the screen simply closes; otherwise a tutorial command is
            // dispatched.
            if (featureFlagManager.GetBool(FeatureFlag.FTUE))
            {
                screen.Close();
            }
            else
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTutorialCommand());
            }
        }

        public bool IsTrainingInProgress()
        {
            // True whenever the training manager holds any training at all.
            return trainingManager.Trainings.Count > 0;
        }

        private void Update(DeviceSourceType type)
        {
            if (!deviceSourceViews.ContainsKey(type))
            {
                return;
            }

            // The source type decides which sample attribute is read from the device and how it is
            // formatted.
            SydenorAttribute attribute = type.RequiredAttribute();
            DeviceSourceViewBase view = deviceSourceViews[type];
            AbstractDevice device = deviceSetManager.GetDevice(type);

            // With no device the view is cleared. For the power source this also hides the warning
            // toast, which is only raised while a power device is connected.
            if (device == null)
            {
                if (type == DeviceSourceType.CyclingPower)
                {
                    DismissFlashMessage();
                }

                view.Clear();
                return;
            }
            // Common info is refreshed on every pass, including for devices that provide no
            // samples.
            view.SetVirtualShiftingState(GetVirtualShiftingDisplayState(type));
            UpdateBaseDeviceCommonInfo(view, device);

            // Devices that are not sample sources keep whatever value text the view already shows.
            if (device is ISampleSource sampleSource)
            {
                TrainingSample sample = sampleSource.CurrentValue(attribute);

                // No sample yet: value and units are both cleared.
                if (sample == null)
                {
                    view.SetValueUnits(null, null);

                    return;
                }

                // An invalid sample shows "N/A" but keeps the unit text.
                if (!TrainingSampleValidator.IsValid(sample))
                {
                    view.SetValueUnits("N/A", attribute.ToUiAttribute().FormatAttributeUnit(userUnitSystem));

                    return;
                }

                // Converts the raw sample value into display parts in the user's unit system.
                view.SetValueUnits(attribute.ToUiAttribute().FormatAttributeParts(sample.Value, userUnitSystem));
            }
        }

        /// <summary>
        /// Only the remote control row shows a shifting state. A resistance controller with its own
        /// shifting indicator gives Ready; otherwise a set that supports the toggle gives On or
        /// Off; every other case is Hidden.
        /// </summary>
        private VirtualShiftingDisplayState GetVirtualShiftingDisplayState(DeviceSourceType type)
        {
            if (type != DeviceSourceType.RemoteControl)
            {
                return VirtualShiftingDisplayState.Hidden;
            }

            BikeDeviceSet bikeSet = deviceSetManager.BikeDeviceSet;
            if (bikeSet?.ResistanceController == null)
            {
                return VirtualShiftingDisplayState.Hidden;
            }

            if (bikeSet.ResistanceController.HasShiftingIndicator)
            {
                return VirtualShiftingDisplayState.Ready;
            }

            if (bikeSet.SupportsVirtualShiftingToggle)
            {
                return bikeSet.VirtualShiftingEnabled
                    ? VirtualShiftingDisplayState.On
                    : VirtualShiftingDisplayState.Off;
            }

            return VirtualShiftingDisplayState.Hidden;
        }

        private void ShowScanScreen(DeviceSourceType type)
        {
            Screens.Push(ScanDevicesScreenBase.CreateScreen(type));
        }

        private void ShowClassicTrainerSelectionScreen()
        {
            // A connected power device blocks the change with a warning toast. With no
            // speed-to-power device yet, trainer selection runs first and its callback opens the
            // scan; with one already paired, the scan opens directly.
            if (deviceSetManager.GetDevice(DeviceSourceType.CyclingPower) != null)
            {
                ShowFlashMessage();
            }
            else if (deviceSetManager.GetDevice(DeviceSourceType.CyclingSpeedToPower) == null)
            {
                ScreensHelper.ShowClassicTrainerSelectionScreen(deviceSetManager, () => ShowScanScreen(DeviceSourceType.CyclingSpeedToPower));
            }
            else
            {
                ShowScanScreen(DeviceSourceType.CyclingSpeedToPower);
            }
        }

        /// <summary>
        /// Copies name, connection status and signal strength from the device, and sets the button
        /// to the localized change text.
        /// </summary>
        private static void UpdateBaseDeviceCommonInfo(DeviceSourceViewBase view, AbstractDevice device)
        {
            view.SetName(device.Name);
            view.SetConnectionStatus(device.ConnectionStatus);
            view.SetSignalStrength(device.SignalStrength);
            view.SetConnectButton(I18n.Settings.Get("devicesChangeButton"));
        }

        private void UpdateTrainer()
        {
            if (!deviceSourceViews.ContainsKey(DeviceSourceType.CyclingSpeedToPower))
            {
                return;
            }

            // Either argument may be null: the device may be missing or not a SpeedToPowerDevice,
            // and the bike device set may be absent.
            deviceSourceViews[DeviceSourceType.CyclingSpeedToPower].SetTrainerData(
                (deviceSetManager.GetDevice(DeviceSourceType.CyclingSpeedToPower) as SpeedToPowerDevice)?.ClassicTrainer, deviceSetManager.BikeDeviceSet?.TireSize);
        }

        private void ShowFlashMessage()
        {
            // Only one toast at a time; pressing again while it is shown does nothing.
            if (notification != null)
            {
                return;
            }

            notification = new Toast(I18n.Settings.Get("deviceChangeSpeedDeviceFailPowerDeviceConnectedMessage"), ToastStyle.Warning);
            notification.Show();
        }

        private void DismissFlashMessage()
        {
            if (notification != null)
            {
                notification.Hide();
                // Cleared so that a later ShowFlashMessage creates a new toast.
                notification = null;
            }
        }
    }
}
