using System;
using System.Linq;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.UI.Device;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device.ClassicTrainers;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Device.Ble;
using Sydenor.UI.UIToolkit.Device.RemoteControl;
using Sydenor.UI.Input;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Simulator;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Device.WahooFtnp;
using Sydenor.Backend.Translation;
using UnityEngine.UIElements;
using PeldaRia.Common;

namespace Sydenor.UI.UIToolkit.Device
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class DevicesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private DeviceSetManager deviceSetManager;
        private VisualElement background;
        private VisualElement smartTrainerDeviceBox;
        private VisualElement virtualShiftingLine;
        private Toggle virtualShiftingToggle;
        private Button virtualShiftingCustomizeButton;
        private VisualElement classicTrainerDeviceBox;
        private VisualElement powerDeviceBox;
        private VisualElement cadenceDeviceBox;
        private VisualElement heartRateDeviceBox;
        private VisualElement remoteControlDeviceBox;
        private Button controllersButton;
        private VisualElement wirelessIndicatorBluetooth;
        private VisualElement wirelessIndicatorAnt;
        private VisualElement wirelessIndicatorWifi;
        private Button closeButton;
        private Button helpButton;
        private Button startRideButton;
        private Button saveButton;

        public override string AnalyticName => "devices-screen";

        protected override bool ApplySafeRightOffset => true;
        protected override bool ApplySafeLeftOffset => true;
        
        public Action<bool> OnSaveAndClose { get; set; }

        public bool IsTransparent
        {
            get => IsOverlayScreen;
            set
            {
                IsOverlayScreen = value;
                // The two background classes are mutually exclusive: opaque image when not
                // transparent, overlay dialog when transparent.
                background.EnableInClassList("background-image", !value);
                background.EnableInClassList("background-overlay-dialog", value);
            }
        }

        public bool ShowStartRide
        {
            get => startRideButton.GetDisplay();
            set
            {
                startRideButton.SetDisplay(value);
                saveButton.SetDisplay(!value);
                // The focus fallback chain is start ride, then save, then the smart trainer box.
                // Whichever of the two buttons is visible takes focus.
                Focus(startRideButton.Then(saveButton).Then(smartTrainerDeviceBox), false);
            }
        }

        /// <summary>
        /// Riding needs a power source. A missing device set counts as not ready.
        /// </summary>
        private bool IsReadyToRide => deviceSetManager.BikeDeviceSet?.PowerSource != null;

        protected override void Awake()
        {
            base.Awake();
            // The screen starts as an overlay. IsTransparent later switches it together with the
            // background classes.
            IsOverlayScreen = true;
            deviceSetManager = IoC.Get<DeviceSetManager>();
            // These controllers attach to this screen's GameObject, so they live and die with it.
            gameObject.AddComponent<DeviceAdapterStatusController>();
            gameObject.AddComponent<BlePermissionController>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            background = root.AssertQ("ScreenBackground");

            // SmartTrainerDeviceBox
            smartTrainerDeviceBox = root.AssertQ("SmartTrainerDeviceBox");
            virtualShiftingLine = smartTrainerDeviceBox.AssertQ("VirtualShiftingLine");
            virtualShiftingToggle = virtualShiftingLine.AssertQ<Toggle>("Toggle");
            // User changes flow to the device set. Programmatic updates use SetValueWithoutNotify
            // to avoid this callback.
            virtualShiftingToggle.RegisterValueChangedCallback(evt => SetVirtualShiftingEnabled(evt.newValue));

            virtualShiftingCustomizeButton = virtualShiftingLine.AssertQ<Button>("CustomizeShiftingButton");
            virtualShiftingCustomizeButton.Clicked(OpenVirtualShiftingConfig, "virtual-shifting/customize");
            
            // ClassicTrainerDeviceBox
            classicTrainerDeviceBox = root.AssertQ("ClassicTrainerDeviceBox");
            
            // PowerDeviceBox
            powerDeviceBox = root.AssertQ("PowerDeviceBox");

            // CadenceDeviceBox
            cadenceDeviceBox = root.AssertQ("CadenceDeviceBox");

            // HeartRateDeviceBox
            heartRateDeviceBox = root.AssertQ("HeartRateDeviceBox");

            // RemoteControlDeviceBox
            remoteControlDeviceBox = root.AssertQ("RemoteControlDeviceBox");

            SetButtons(smartTrainerDeviceBox, DeviceSourceType.CyclingControllable);
            SetButtons(classicTrainerDeviceBox, DeviceSourceType.CyclingSpeedToPower);
            SetButtons(powerDeviceBox, DeviceSourceType.CyclingPower);
            SetButtons(cadenceDeviceBox, DeviceSourceType.CyclingCadence);
            SetButtons(heartRateDeviceBox, DeviceSourceType.HeartRate);
            SetButtons(remoteControlDeviceBox, DeviceSourceType.RemoteControl);

            // Update device state.
            root.schedule.Execute(UpdateDeviceState).Every(500);

            controllersButton = root.AssertQ<Button>("ControllersButton");
            controllersButton.Clicked(
                () => { Screens.Push(Screens.Create<RemoteControllersScreen>()); },
                "remote-controllers");
            InputController.Instance.OnRemotesUpdated += HandleRemotesUpdated;
            // Unsubscribe when the button leaves the panel. InputController.Instance outlives this
            // screen and would otherwise keep calling into detached elements.
            controllersButton.RegisterCallbackOnce<DetachFromPanelEvent>(_ =>
            {
                InputController.Instance.OnRemotesUpdated -= HandleRemotesUpdated;
            });
            // Fill the count once now, because the event only fires on later changes.
            HandleRemotesUpdated(InputController.Instance.GetConnectedDevices(RemoteDeviceConnectionType.Hid));
            // The controllers entry is hidden on tvOS.
            controllersButton.SetDisplay(!Platform.IsTvOs);

            VisualElement wirelessIndicatorRoot = root.AssertQ("WirelessIndicator");
            wirelessIndicatorBluetooth = wirelessIndicatorRoot.AssertQ("Bluetooth");
            wirelessIndicatorAnt = wirelessIndicatorRoot.AssertQ("Ant");
            // The ANT indicator is only displayed where ANT+ is supported.
            wirelessIndicatorAnt.SetDisplay(AntDeviceAdapterFactory.AntPlusSupported);
            wirelessIndicatorWifi = wirelessIndicatorRoot.AssertQ("Wifi");

            // Close button
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close");
            
            helpButton = root.AssertQ<Button>("HelpButton");
            helpButton.Clicked(ShowHelp, "help");

            startRideButton = root.AssertQ<Button>("StartRideButton");
            startRideButton.Clicked(SaveAndClose, "start-ride");
            // Hidden until ShowStartRide turns it on, which also hides the save button.
            startRideButton.SetDisplay(false);

            saveButton = root.AssertQ<Button>("SaveButton");
            saveButton.Clicked(SaveAndClose, "save-and-close");
        }

        private void SaveAndClose()
        {
            // Readiness is passed to the caller before the screen closes, so the callback sees the
            // device state at the moment of the tap.
            OnSaveAndClose?.Invoke(IsReadyToRide);
            Close();
        }

        private void HandleRemotesUpdated(IReadOnlyList<IRemoteDeviceData> list)
        {
            controllersButton.AssertQ<Label>().text =
                I18n.Get("DevicesRemoteControllersCount", (long)(list?.Count ?? 0));
            // With a null list the lifted comparison is false, so "connected" is cleared.
            controllersButton.EnableInClassList("connected", list?.Count > 0);
        }

        private void SetButtons(VisualElement deviceBox, DeviceSourceType type)
        {
            // Connect and edit run the same action. Only the analytics label differs, and it
            // carries the source type name.
            deviceBox.AssertQ<Button>("ConnectButton").Clicked(() => { ConnectOrEditDevice(type); }, $"connect/type/{type}");
            deviceBox.AssertQ<Button>("EditButton").Clicked(() => { ConnectOrEditDevice(type); }, $"edit/type/{type}");
        }
        
        private void SetDeviceConnectionStatus(VisualElement deviceBox, string deviceName, DeviceConnectionStatus? status, ConnectionInterface? connectionInterface)
        {
            deviceBox.AssertQ<Label>("DeviceName").text = deviceName;
            // The class names come from the enum member names in lower case ("connected",
            // "connecting"). A null status clears both classes, so an empty slot shows neither
            // state.
            deviceBox.EnableInClassList($"{nameof(DeviceConnectionStatus.Connected).ToLower()}", status == DeviceConnectionStatus.Connected);
            deviceBox.EnableInClassList($"{nameof(DeviceConnectionStatus.Connecting).ToLower()}", status == DeviceConnectionStatus.Connecting);

            deviceBox.EnableInClassList("ant", connectionInterface == ConnectionInterface.ANT);
            deviceBox.EnableInClassList("bluetooth", connectionInterface == ConnectionInterface.BLE);
            deviceBox.EnableInClassList("wifi", connectionInterface == ConnectionInterface.WFTNP);
            deviceBox.EnableInClassList("simulator", connectionInterface == ConnectionInterface.Simulator);
            
            // If deviceDox contains the currently focused item, we need to make sure one of the navigation targets
            // have value. Otherwise, focus may be lost, which will break input controls on a controller.
            if ((this.root.focusController.focusedElement as VisualElement)?.IsDescendantOf(deviceBox) == true)
                Focus((this.root.focusController.focusedElement as VisualElement).Then(deviceBox), false);
        }

        /// <summary>
        /// This covers every type polled in UpdateDeviceState and registered in LoadViews. Any
        /// other type gives null.
        /// </summary>
        private VisualElement GetDeviceBox(DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingControllable:
                    return smartTrainerDeviceBox;
                case DeviceSourceType.CyclingSpeedToPower:
                    return classicTrainerDeviceBox;
                case DeviceSourceType.CyclingCadence:
                    return cadenceDeviceBox;
                case DeviceSourceType.HeartRate:
                    return heartRateDeviceBox;
                case DeviceSourceType.RemoteControl:
                    return remoteControlDeviceBox;
                case DeviceSourceType.CyclingPower:
                    return powerDeviceBox;
                default:
                    return null;
            }
        }
        
        private void ConnectOrEditDevice(DeviceSourceType type)
        {
            // Speed is only allowed while no power device is connected. The first connect runs
            // classic trainer setup and then the scan, and later taps go straight to the scan.
            if (type == DeviceSourceType.CyclingSpeedToPower)
            {
                // The following states are not possible, but checking just in case:
                // Speed, connected
                // Speed, null
                // Power, null
                if (deviceSetManager.GetDevice(DeviceSourceType.CyclingPower) != null)
                {
                    // Switch from Power to Speed, fail.
                    new Toast(
                            I18n.Settings.Get(
                                "deviceChangeSpeedDeviceFailPowerDeviceConnectedMessage",
                                true),
                            ToastStyle.Warning)
                        .Show();
                }
                else if (deviceSetManager.GetDevice(DeviceSourceType.CyclingSpeedToPower) == null)
                {
                    // Connect to speed, then connect to power.
                    Screens.Push(ClassicTrainerSetupScreen.CreateScreen(null, helper =>
                    {
                        // The trainer helper must be stored in the device set before the scan
                        // screen is pushed, so the speed scan that follows works against it.
                        ClassicTrainerSetupHelper.SetTrainerHelperToDeviceSet(deviceSetManager, helper);
                        Screens.Push(ScanDevicesScreen.CreateScreen(type));
                    }));
                }
                else
                {
                    // Allow edit or Power disconnect.
                    Screens.Push(ScanDevicesScreen.CreateScreen(type));
                }
            }
            else
            {
                Screens.Push(ScanDevicesScreen.CreateScreen(type));
            }
        }

        public override void OnEscape()
        {
            Close();
        }

        private void UpdateDeviceState()
        {
            foreach (DeviceSourceType t in new[]
                     {
                         DeviceSourceType.CyclingControllable,
                         DeviceSourceType.CyclingSpeedToPower,
                         DeviceSourceType.CyclingCadence,
                         DeviceSourceType.HeartRate,
                         DeviceSourceType.RemoteControl,
                         DeviceSourceType.CyclingPower,
                     })
            {
                t.RequiredAttribute();
                AbstractDevice device = deviceSetManager.GetDevice(t);
                string deviceName = device?.Name;
                DeviceConnectionStatus? connectionStatus = device?.ConnectionStatus;
                var signalStrength = device?.SignalStrength;
                // Unwrap SingleDeviceWrapper so the interface reflects the inner device. Unknown
                // device types and no device give null, which clears every interface class on the
                // box.
                ConnectionInterface? connectionInterface = (device is SingleDeviceWrapper wrapper ? wrapper.Device : device) switch
                {
                    BleDevice => ConnectionInterface.BLE,
                    AntDevice => ConnectionInterface.ANT,
                    WftnpDevice => ConnectionInterface.WFTNP,
                    SimulatorDevice => ConnectionInterface.Simulator,
                    _ => null
                };
                
                SetDeviceConnectionStatus(GetDeviceBox(t), deviceName, connectionStatus, connectionInterface);
                UpdateDeviceValue(device, t);

                // Verify power connection status to hide banner
                if (t == DeviceSourceType.CyclingPower &&
                    connectionStatus is DeviceConnectionStatus.Disconnected or DeviceConnectionStatus.Released)
                {
                    // The same translated text is used as the key to hide the warning toast raised
                    // in ConnectOrEditDevice. Once power is gone, that warning no longer applies.
                    Toast.Hide(I18n.Settings.Get("deviceChangeSpeedDeviceFailPowerDeviceConnectedMessage", true));
                }
            }
            UpdateVirtualShiftingLine();
            UpdateWirelessIndicators();
            startRideButton.SetSoftEnabled(IsReadyToRide);
        }

        private void UpdateVirtualShiftingLine()
        {
            BikeDeviceSet set = deviceSetManager.BikeDeviceSet;
            // A missing device set hides the virtual shifting line.
            bool show = set?.SupportsVirtualShiftingToggle ?? false;
            virtualShiftingLine.SetDisplay(show);
            if (!show)
            {
                return;
            }

            // Set without notifying, because this runs on every 500 ms poll. A notifying set would
            // call SetVirtualShiftingEnabled and write the value back to the device set each tick.
            virtualShiftingToggle.SetValueWithoutNotify(set.VirtualShiftingEnabled);
            // The customize button is shown only while virtual shifting is on, the same rule as in
            // SetVirtualShiftingEnabled.
            virtualShiftingCustomizeButton.SetDisplay(set.VirtualShiftingEnabled);
        }

        private void SetVirtualShiftingEnabled(bool enabled)
        {
            var set = deviceSetManager.BikeDeviceSet;
            // With no bike device set, the toggle change is ignored. The next poll hides the line
            // again.
            if (set == null) return;
            set.VirtualShiftingEnabled = enabled;
            virtualShiftingCustomizeButton.SetDisplay(enabled);
        }

        private void OpenVirtualShiftingConfig()
        {
            Screens.Push(Screens.Create<VirtualShiftingConfigScreen>());
        }

        private void UpdateWirelessIndicators()
        {
            wirelessIndicatorBluetooth.EnableInClassList("on", deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.BLE) == DeviceAdapterState.On);
            // ANT is reported off whenever ANT+ is unsupported, matching the hidden indicator set
            // in LoadViews.
            wirelessIndicatorAnt.EnableInClassList("on", AntDeviceAdapterFactory.AntPlusSupported && deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.ANT) == DeviceAdapterState.On);
            wirelessIndicatorWifi.EnableInClassList("on", deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.WFTNP) == DeviceAdapterState.On);
        }

        private void UpdateDeviceValue(AbstractDevice device, DeviceSourceType type)
        {
            VisualElement deviceBox = GetDeviceBox(type);
            VisualElement valueArea = deviceBox.Q("CurrentValue");
            // Boxes without a "CurrentValue" area and devices that are not sample sources are
            // skipped, so their value labels are left unchanged.
            if (device is not ISampleSource source || valueArea == null)
            {
                return;
            }

            Label label = valueArea.AssertQ<Label>("Value");
            var unit = valueArea.AssertQ<Label>("Unit");
            
            SydenorAttribute attribute = type.RequiredAttribute();
            TrainingSample sample = source.CurrentValue(attribute);

            // No sample blanks both labels. An invalid sample shows "--" but keeps the unit, so
            // the layout stays stable.
            if (sample == null)
            {
                label.text = string.Empty;
                unit.text = string.Empty;
            }
            else if (!TrainingSampleValidator.IsValid(sample))
            {
                label.text = "--";
                unit.text = attribute.ToUiAttribute().FormatAttributeUnit(UnitSystem)?.ToUpper();
            }
            else
            {
                // Formatting follows the current UnitSystem, and the unit is upper-cased to match
                // the invalid-sample branch.
                var (formattedValue, fUnit) = attribute.ToUiAttribute().FormatAttributeParts(sample.Value, UnitSystem);

                label.text = formattedValue;
                unit.text = fUnit?.ToUpper();
            }
        }
        
        public void ShowHelp()
        {
            // Platforms that cannot open an external browser get the same help link as a QR code
            // dialog instead.
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
                UIUtils.OpenUrl("https://help.example/get-started");
            else
                Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl("https://help.example/get-started", I18n.Get("SocialGetStartedContainerButton"))));
        }

        // Controller navigation can only reach these targets.
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Every focusable first points all four directions at root. The specific links below
            // then override single directions, so controller navigation only reaches the listed
            // targets.
            List<VisualElement> focusables = root.Query().Where(x => x.focusable).ToList();
            foreach (VisualElement element in focusables)
            {
                element.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }

            // Down from close goes to the power box. The buttons below lead back up to the remote
            // control box, and help leads up to the classic trainer box.
            closeButton.Navigation(navigation).Down(powerDeviceBox, focusables);
            saveButton.Navigation(navigation).Up(remoteControlDeviceBox, focusables);
            startRideButton.Navigation(navigation).Up(remoteControlDeviceBox, focusables);
            helpButton.Navigation(navigation).Up(classicTrainerDeviceBox, focusables);
            
            // The same chain as in ShowStartRide, so the default focus follows whichever bottom
            // button is displayed.
            navigation.Default = startRideButton.Then(saveButton).Then(smartTrainerDeviceBox);
        }
    }
}
