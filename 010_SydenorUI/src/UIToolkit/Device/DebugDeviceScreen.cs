/*
 * Shows an overlay debug panel for the connected bike device and lets the tester drive it with
 * either a fixed target power or a simulated slope, plus gear shifts. LoadViews binds the elements
 * and schedules UpdateData every 330 ms. Each button handler changes local state and then calls
 * UpdateData at once, which refreshes every label and resends the resistance command. The device
 * and both controllers are read again from the device set manager on each access rather than held.
 * Start closes the screen when no device backs the resistance controller.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Shifting;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Physics;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using Screen = UnityEngine.Device.Screen;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Device
{
    public class DebugDeviceScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private DeviceSetManager deviceSetManager;
        private IShiftInputResolver shiftInputResolver;
        private RiderPhysics physicalModel;
        private int targetPower = 100;
        /// <summary>
        /// Set by AddPower and cleared by AddSlope, so UpdateResistance applies only the group
        /// pressed last. The other target keeps its value but is not sent.
        /// </summary>
        private bool powerMode = true;
        /// <summary>
        /// Held as a fraction, so 0.01 means one percentage point; UpdateSlope multiplies by 100
        /// for display.
        /// </summary>
        private double targetSlope;

        private VisualElement wirelessIndicatorBluetooth;
        private VisualElement wirelessIndicatorAnt;
        private VisualElement wirelessIndicatorWifi;
        private Label deviceInfoLabel;
        private Label prioritiesTitleLabel;
        private Label prioritiesLabel;
        private Label currentPowerLabel;
        private Label targetPowerLabel;
        private Button powerMinusButton;
        private Button powerPlusButton;
        private Label slopeLabel;
        private Button slopeMinusButton;
        private Button slopePlusButton;
        private VisualElement gearBox;
        private Label gearIndexLabel;
        private Label gearRatioLabel;
        private Button gearMinusButton;
        private Button gearPlusButton;

        public override string AnalyticName => "debug-device-screen";

        /// <summary>
        /// Each of these goes through BikeDeviceSet on every access, so they yield null while no
        /// bike device set exists.
        /// </summary>
        private ResistanceController ResistanceController => deviceSetManager.BikeDeviceSet?.ResistanceController;
        private IShiftingController ShiftingController => deviceSetManager.BikeDeviceSet?.ShiftingController;
        /// <summary>
        /// Null unless the resistance controller is a SingleDeviceWrapper, even when a bike device
        /// set is present.
        /// </summary>
        private BaseDevice Device => (ResistanceController as SingleDeviceWrapper)?.Device;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;

            deviceSetManager = IoC.Get<DeviceSetManager>();
            shiftInputResolver = IoC.Get<IShiftInputResolver>();
            var user = IoC.Get<Backend.User.IUserProfileManager>().GetUser();
            // Built once from the user's weight with default road properties; UpdateResistance
            // uses it only in slope mode.
            physicalModel = new RiderPhysics(user.Weight, BikePhysicalModelProperties.DefaultRoad);
        }

        private void Start()
        {
            // Closing here, before anything is sent, stops the panel when no single wrapped device
            // is available.
            if (Device == null)
            {
                Log.Warn("Device not set or not connected, exiting Debug Device Screen");
                Close();
                return;
            }
            ResistanceController?.SetTargetPower(targetPower);

            // The title reads "custom" whenever the configured priorities string is non-empty, and
            // "default" otherwise.
            prioritiesTitleLabel.text =
                $"Bike Controllable priorities ({(String.IsNullOrEmpty(AppConfig.Devices.BleBikeControllablePriorities) ? "default" : "custom")})";
            prioritiesLabel.text = string.Join("\n", BleApiPriorities.BikeControllablePriorities.Select(x => x.ToLogString())) ?? "";
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            root.AssertQ<Button>("CloseButton").Clicked(Close);
            root.AssertQ<Button>("ContinueButton").Clicked(Close);

            var wirelessIndicator = root.AssertQ("WirelessIndicator");
            wirelessIndicatorBluetooth = wirelessIndicator.AssertQ("Bluetooth");
            wirelessIndicatorAnt = wirelessIndicator.AssertQ("Ant");
            wirelessIndicatorAnt.SetDisplay(AntDeviceAdapterFactory.AntPlusSupported);
            wirelessIndicatorWifi = wirelessIndicator.AssertQ("Wifi");

            deviceInfoLabel = root.AssertQ<Label>("DeviceInfo");

            prioritiesTitleLabel = root.AssertQ<Label>("PrioritiesTitle");
            prioritiesLabel = root.AssertQ<Label>("Priorities");

            currentPowerLabel = root.AssertQ<Label>("PowerCurrent");
            targetPowerLabel = root.AssertQ<Label>("PowerTarget");

            powerPlusButton = root.AssertQ<Button>("PowerPlus");
            // Power moves in 10 W steps, and either button switches the panel to power mode.
            powerPlusButton.Clicked(() => AddPower(10));
            powerMinusButton = root.AssertQ<Button>("PowerMinus");
            powerMinusButton.Clicked(() => AddPower(-10));

            slopeLabel = root.AssertQ<Label>("Slope");

            slopePlusButton = root.AssertQ<Button>("SlopePlus");
            // Slope moves one percentage point per press, so three presses from 0 show "3%" and
            // switch to slope mode.
            slopePlusButton.Clicked(() => AddSlope(0.01));
            slopeMinusButton = root.AssertQ<Button>("SlopeMinus");
            slopeMinusButton.Clicked(() => AddSlope(-0.01));

            gearBox = root.AssertQ("GearBox");
            gearIndexLabel = gearBox.AssertQ<Label>("GearIndex");
            gearRatioLabel = gearBox.AssertQ<Label>("GearRatio");

            gearPlusButton = gearBox.AssertQ<Button>("GearPlus");
            gearPlusButton.Clicked(() => Applyshift(ShiftAction.GearHarder));
            gearMinusButton = gearBox.AssertQ<Button>("GearMinus");
            gearMinusButton.Clicked(() => Applyshift(ShiftAction.GearEasier));

            // The periodic tick also resends the resistance target. The direct call fills the
            // labels before the first tick.
            root.schedule.Execute(UpdateData).Every(330);

            UpdateData();
        }

        public override void OnEscape()
        {
            Close();
        }

        public void AddPower(int increment)
        {
            // No bounds are applied here; the value goes to SetTargetPower as it is.
            targetPower += increment;
            powerMode = true;
            UpdateData();
        }

        public void AddSlope(double increment)
        {
            targetSlope += increment;
            powerMode = false;
            UpdateData();
        }

        public void Applyshift(ShiftAction action)
        {
            ShiftingController?.ApplyShift(action);
            UpdateData();
        }

        private void UpdateData()
        {
            UpdateWirelessIndicators();
            UpdateDeviceInfo();
            UpdatePower();
            UpdateSlope();
            UpdateGear();
            UpdateResistance();
        }

        private void UpdateDeviceInfo()
        {
            // With no device, each line shows its prefix with an empty value rather than throwing.
            var deviceInfo = Device?.Name + "\n" +
                $"Status: {Device?.ConnectionStatus}\n" +
                $"Supported: {Device?.SupportedCommands}\n";
            // Devices that are not BleDevice are treated as not needing a training session start.
            if ((Device as BleDevice)?.RequiresStartTrainingSession() ?? false)
            {
                deviceInfo += "Requires training session start\n";
            }
            deviceInfo += $"Cadence: {Device?.CurrentValue(SydenorAttribute.Cadence)?.Value}";

            deviceInfoLabel.text = deviceInfo;
        }

        private void UpdatePower()
        {
            currentPowerLabel.text = $"{Device?.CurrentValue(SydenorAttribute.Power)?.Value} W";
            targetPowerLabel.text = $"{targetPower} W";
        }

        private void UpdateSlope()
        {
            // The "#0.#" format keeps at most one decimal: 0.015 shows "1.5%" and 0.03 shows "3%".
            slopeLabel.text = $"{targetSlope*100:#0.#}%";
        }

        private void UpdateGear()
        {
            // The gear box is hidden whenever no shifting controller exists, and its labels are
            // then left unchanged.
            gearBox.SetDisplay(ShiftingController != null);
            if (ShiftingController != null)
            {
                // Sequential style is assumed when no resolver is available. In that style only
                // the rear index is shown.
                switch (shiftInputResolver?.PreferredStyle ?? ShiftStyle.Sequential)
                {
                    case ShiftStyle.Sequential:
                        gearIndexLabel.text = $"{ShiftingController.CurrentGear.RearIndex}";
                        break;
                    default:
                        gearIndexLabel.text = $"front: {ShiftingController.CurrentGear.FrontIndex}, rear: {ShiftingController.CurrentGear.RearIndex}";
                        break;
                }
                // The "0.0#" format gives one or two decimals: 2.5 shows "2.5" and 2.456 shows
                // "2.46".
                gearRatioLabel.text = $"{ShiftingController.CurrentGear.GearRatio:0.0#}";
            }
        }

        /// <summary>
        /// Called on every timer tick, so the chosen target is reasserted at that rate. Nothing is
        /// sent while no bike device set is present.
        /// </summary>
        private void UpdateResistance()
        {
            if (powerMode)
            {
                ResistanceController?.SetTargetPower(targetPower);
                return;
            }

            // In slope mode the current gear is pushed to the device on every tick before the
            // slope target is set.
            ShiftingController?.SendCurrentGearToDevice();

            ResistanceController?.SetTargetSlope(physicalModel, targetSlope, 0, 1);
        }

        private void UpdateWirelessIndicators()
        {
            wirelessIndicatorBluetooth.EnableInClassList("on",
                deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.BLE) == DeviceAdapterState.On);
            // The ANT indicator stays off on platforms without ANT+ support, whatever the adapter
            // state is.
            wirelessIndicatorAnt.EnableInClassList("on",
                AntDeviceAdapterFactory.AntPlusSupported
                && deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.ANT) == DeviceAdapterState.On);
            // The Wifi indicator reflects the state of the Simulator interface.
            wirelessIndicatorWifi.EnableInClassList("on",
                deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.Simulator) == DeviceAdapterState.On);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Each focusable element is given the root as its target in all four directions.
            // ToList takes the results before any element is configured.
            foreach (var element in root.Query().Where(x => x.focusable).ToList())
            {
                element.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }
            navigation.Default = root.AssertQ<Button>("CloseButton");
        }
    }
}
