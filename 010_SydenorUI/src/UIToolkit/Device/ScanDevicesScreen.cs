using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Sample;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device;
using Sydenor.UI.Device.ClassicTrainers;
using Sydenor.UI.Device.Extensions;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.Backend.Translation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Device
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class ScanDevicesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// The row order must match selectedDeviceTableValues, which is built from this array in
        /// LoadViews and filled by index in UpdateSelectedDeviceTable. Each Name is both the UXML
        /// element name of the row and its key.
        /// </summary>
        private static readonly (string Name, Func<DeviceInfoFormatter, string> Formatter)[] SelectedDeviceTableRows = new[]
        {
            ("Manufacturer", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetManufacturer())),
            ("FirmwareRevision", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetFwRevision())),
            ("SoftwareRevision", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetSwRevision())),
            ("HardwareRevision", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetHwRevision())),
            ("SerialNumber", (Func<DeviceInfoFormatter, string>) (formatter =>   formatter.GetSerial())),
            ("Model", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetModel())),
            ("SensorLocation", (Func<DeviceInfoFormatter, string>) (formatter => formatter.GetLocation()))
        };

        private DeviceSetManager deviceSetManager;
        private ISensorAnalyticsManager sensorAnalyticsManager;
        private TrainingManager trainingManager;
        private DeviceSourceType? deviceType;
        private string analyticsName = "scan-devices-screen";
        public static ScanDevicesScreen CreateScreen(DeviceSourceType type)
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<ScanDevicesScreen>();
            screen.SetDeviceType(type);
            return screen;
        }

        private Label title;
        private Button debugButton;
        private DevicesList devicesList;
        private VisualElement emptyView;
        private Label emptyViewDescriptionFiltered;
        private Label emptyViewDescriptionAll;
        private Button emptyViewShowOtherButton;
        private VisualElement selectedDevice;
        private Label selectedDeviceName;
        private Label selectedDeviceType;
        private VisualElement selectedDeviceCurrentValue;
        private Label selectedDeviceValue;
        private Label selectedDeviceUnit;
        private VisualElement virtualShiftingLine;
        private Toggle virtualShiftingToggle;
        private Button virtualShiftingCustomizeButton;
        private VisualElement selectedDeviceClassicOptions;
        private Label selectedDeviceClassicSetup;
        private Button selectedDeviceClassicChangeButton;
        private VisualElement selectedDeviceTable;
        private Label[] selectedDeviceTableValues;
        private VisualElement selectedDeviceConnecting;
        private VisualElement selectedDeviceConnected;
        private VisualElement selectedDeviceBattery;
        private Label selectedDeviceBatteryLabel;
        private Button selectedDeviceDisconnectButton;
        private VisualElement wirelessIndicatorBluetooth;
        private VisualElement wirelessIndicatorAnt;
        private VisualElement wirelessIndicatorWifi;
        private Button closeButton;
        private Button helpButton;
        private Button saveButton;
        private Backend.Device.BaseDevice pendingConnectionDevice;
        private DeviceConnectingScreen connectingScreen;

        /// <summary>
        /// Set once the user has moved the navigation focus on this screen.
        /// </summary>
        private bool NavigationPerformed { get; set; }

        public override string AnalyticName => analyticsName;

        protected override bool ApplySafeRightOffset => true;

        protected override bool ApplySafeLeftOffset => true;

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
            deviceSetManager = IoC.Get<DeviceSetManager>();
            sensorAnalyticsManager = IoC.Get<ISensorAnalyticsManager>();
            trainingManager = IoC.Get<TrainingManager>();
            // These components handle the adapter status and the Bluetooth permission for as long
            // as the screen exists.
            gameObject.AddComponent<UI.Device.DeviceAdapterStatusController>();
            gameObject.AddComponent<UI.Device.BlePermissionController>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            root.RegisterCallback<NavigationMoveEvent>(_ => NavigationPerformed = true);
            title = root.AssertQ("Header").AssertQ<Label>("Title");
            debugButton = root.AssertQ<Button>("DebugButton");
            debugButton.Clicked(() => Screens.Push(Screens.Create<DebugDeviceScreen>()));
            // Hidden until SetDeviceType knows the type, because it is shown only for smart
            // trainers in development builds.
            debugButton.SetDisplay(false);
            emptyView = root.AssertQ("EmptyDeviceView");
            emptyViewDescriptionFiltered = emptyView.AssertQ<Label>("SubtitleFilter");
            emptyViewDescriptionAll = emptyView.AssertQ<Label>("SubtitleAll");
            emptyViewDescriptionAll.SetDisplay(false);
            emptyViewShowOtherButton = emptyView.AssertQ<Button>("ShowOtherButton");
            emptyViewShowOtherButton.Clicked(ShowOtherDevicesFromEmptyView, "show-other-devices");

            selectedDevice = root.AssertQ("SelectedDevice");
            selectedDeviceName = selectedDevice.AssertQ<Label>("Name");
            selectedDeviceType = selectedDevice.AssertQ<Label>("Type");
            selectedDeviceCurrentValue = selectedDevice.AssertQ("CurrentValue");
            selectedDeviceValue = selectedDeviceCurrentValue.AssertQ<Label>("Value");
            selectedDeviceUnit = selectedDeviceCurrentValue.AssertQ<Label>("Unit");

            virtualShiftingLine = selectedDevice.AssertQ("VirtualShiftingLine");
            virtualShiftingToggle = virtualShiftingLine.AssertQ<Toggle>("Toggle");
            virtualShiftingToggle.RegisterValueChangedCallback(evt => SetVirtualShiftingEnabled(evt.newValue));
            virtualShiftingCustomizeButton = virtualShiftingLine.AssertQ<Button>("CustomizeShiftingButton");
            virtualShiftingCustomizeButton.Clicked(OpenVirtualShiftingConfig, "virtual-shifting/customize");

            selectedDeviceClassicOptions = selectedDevice.AssertQ("ClassicTrainerOptions");
            selectedDeviceClassicSetup = selectedDeviceClassicOptions.AssertQ<Label>("Setup");
            selectedDeviceClassicChangeButton = selectedDeviceClassicOptions.AssertQ<Button>("ChangeButton");
            selectedDeviceClassicChangeButton.Clicked(ChangeClassicTrainer, "change-classic-trainer");

            selectedDeviceTable = selectedDevice.AssertQ("Table");
            // One value label per table row, in the same order as SelectedDeviceTableRows. AssertQ
            // fails if the layout is missing a row.
            selectedDeviceTableValues =
                SelectedDeviceTableRows
                    .Select(row => selectedDeviceTable.AssertQ(row.Name).AssertQ<Label>("Value"))
                    .ToArray();

            var selectedDeviceFooter = root.AssertQ("DeviceFooter");
            selectedDeviceConnecting = selectedDeviceFooter.AssertQ("Connecting");
            selectedDeviceConnected = selectedDeviceFooter.AssertQ("Connected");
            selectedDeviceBattery = selectedDeviceFooter.AssertQ("BatteryLevel");
            selectedDeviceBatteryLabel = selectedDeviceBattery.AssertQ<Label>();
            selectedDeviceDisconnectButton = selectedDeviceFooter.AssertQ<Button>("DisconnectButton");
            selectedDeviceDisconnectButton.Clicked(DisconnectSelectedDevice, "disconnect");

            var wirelessIndicatorRoot = root.AssertQ("WirelessIndicator");
            wirelessIndicatorBluetooth = wirelessIndicatorRoot.AssertQ("Bluetooth");
            wirelessIndicatorAnt = wirelessIndicatorRoot.AssertQ("Ant");
            // The ANT indicator is shown only where ANT+ is supported. UpdateWirelessIndicators
            // checks the same flag before marking it on.
            wirelessIndicatorAnt.SetDisplay(AntDeviceAdapterFactory.AntPlusSupported);
            wirelessIndicatorWifi = wirelessIndicatorRoot.AssertQ("Wifi");

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close");
            helpButton = root.AssertQ<Button>("HelpButton");
            helpButton.Clicked(ShowHelp, "help");

            saveButton = root.AssertQ<Button>("SaveButton");
            saveButton.Clicked(Close, "continue");
        }

        /// <summary>
        /// Must be called exactly once, after LoadViews, because it writes to the labels and
        /// containers found there. A second call throws, so the list events are never subscribed
        /// twice.
        /// </summary>
        public void SetDeviceType(DeviceSourceType type)
        {
            if (deviceType != null)
            {
                throw new InvalidOperationException("Device type has already been set.");
            }

            deviceType = type;
            // The analytics name carries the device type, so each type is reported as its own
            // screen.
            analyticsName = $"scan-devices-screen/type/{type}";

            title.text = type.DisplayName().ToUpper();
            emptyViewDescriptionFiltered.text = I18n.Get("ScanDevicesEmptyDeviceSubtitleFiltered", type.DisplayName());
            devicesList = new DevicesList(type, root.AssertQ("DeviceList"));
            devicesList.OnConnectingDeviceChanged += OnConnectingDeviceChanged;
            devicesList.DeviceDiscovered += DeviceDiscovered;

            selectedDevice.EnableInClassList("smart-trainer", type == DeviceSourceType.CyclingControllable);
            selectedDevice.EnableInClassList("classic-trainer", type == DeviceSourceType.CyclingSpeedToPower);
            selectedDevice.EnableInClassList("power", type == DeviceSourceType.CyclingPower);
            selectedDevice.EnableInClassList("cadence", type == DeviceSourceType.CyclingCadence);
            selectedDevice.EnableInClassList("heart-rate", type == DeviceSourceType.HeartRate);
            selectedDevice.EnableInClassList("remote-control", type == DeviceSourceType.RemoteControl);
            
            selectedDeviceCurrentValue.SetDisplay(type.RequiredAttribute() != SydenorAttribute.None);
            selectedDeviceClassicOptions.SetDisplay(type == DeviceSourceType.CyclingSpeedToPower);
            debugButton.SetDisplay(AppConfig.Development.ShowDebugBar && type == DeviceSourceType.CyclingControllable);

            UpdateDeviceState();
            // Polling every 500 ms keeps scanning, the selected device panel and the wireless
            // indicators current. UpdateDeviceState also runs once right away, so the first frame
            // is not empty.
            root.schedule.Execute(UpdateDeviceState).Every(500);
        }

        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// A non-null device means a connection attempt has started and the connecting overlay is
        /// pushed with a cancel callback. A null device means the attempt ended, and the overlay is
        /// closed only if this screen opened it.
        /// </summary>
        private void OnConnectingDeviceChanged(Backend.Device.BaseDevice device, DeviceConnectionChangeReason reason)
        {
            pendingConnectionDevice = device;
            if (device != null)
            {
                // The overlay is kept so it can be closed when the attempt ends, whatever the
                // reason.
                connectingScreen = DeviceConnectingScreen.CreateScreen(devicesList.CancelConnectingToDevice);
                Screens.Push(connectingScreen);
            }
            else if (connectingScreen != null)
            {
                connectingScreen.Close();
                connectingScreen = null;
            }
        }

        /// <summary>
        /// Scan analytics are recorded only when the screen is pushed, not when it reappears after
        /// an overlay closes. Scanning is resumed either way.
        /// </summary>
        public override void OnScreenAppeared(bool pushed)
        {
            base.OnScreenAppeared(pushed);
            if (pushed)
            {
                sensorAnalyticsManager.ScanStarted();
            }
            SwitchScanning(true);
        }

        /// <summary>
        /// Scanning is stopped before the base close. Once the screen is gone, nothing polls to
        /// stop it.
        /// </summary>
        public override void Close()
        {
            SwitchScanning(false);
            base.Close();
        }

        /// <summary>
        /// Newly found devices take focus only while focus still sits on its default, the close
        /// button, and no device is connected yet.
        /// </summary>
        private void DeviceDiscovered(VisualElement item)
        {
            // Autofocus only if no navigation has been manually performed and save button isn't present (we don't want to autofocus when there's any device)
            if (!NavigationPerformed && !saveButton.GetDisplay() && closeButton.IsFocused())
            {
                Focus(item, false);
            }
        }

        /// <summary>
        /// Start and stop are called only when they change the adapter state, so the 500 ms poll
        /// does not restart a scan that is already running.
        /// </summary>
        private void SwitchScanning(bool on)
        {
            if (on && !deviceSetManager.DeviceAdapter.IsScanning)
            {
                deviceSetManager.DeviceAdapter.StartScan();
            }
            else if (!on && deviceSetManager.DeviceAdapter.IsScanning)
            {
                deviceSetManager.DeviceAdapter.StopScan();
            }
        }

        private void UpdateDeviceState()
        {
            // Scanning follows whether this screen is on top. A pushed screen such as the
            // connecting or setup screen stops the scan, and the next tick after it closes starts
            // the scan again.
            SwitchScanning(IsOnTop);
            UpdateSelectedDevice();
            UpdateWirelessIndicators();
        }

        private void UpdateWirelessIndicators()
        {
            wirelessIndicatorBluetooth.EnableInClassList("on", deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.BLE) == DeviceAdapterState.On);
            wirelessIndicatorAnt.EnableInClassList("on", AntDeviceAdapterFactory.AntPlusSupported && deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.ANT) == DeviceAdapterState.On);
            wirelessIndicatorWifi.EnableInClassList("on", deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.WFTNP) == DeviceAdapterState.On);
        }

        /// <summary>
        /// A device that is still being connected to takes priority over the one already assigned
        /// in the device set, so the panel shows what the rider just picked. deviceType.Value
        /// throws if SetDeviceType has not run yet.
        /// </summary>
        private AbstractDevice CurrentlyShownDevice => pendingConnectionDevice ?? deviceSetManager.GetDevice(deviceType.Value);

        private void UpdateSelectedDevice()
        {
            var device = CurrentlyShownDevice;

            // Update visibility of the devices
            emptyView.SetDisplay(device == null);
            selectedDevice.SetDisplay(device != null);

            var connected = device?.ConnectionStatus == DeviceConnectionStatus.Connected;
            // Show the save button only on the transition into the connected state, so focus moves
            // to it once instead of being stolen back every 500 ms tick.
            if (!saveButton.GetDisplay() && connected)
            {
                saveButton.SetDisplay(true);
                Focus(saveButton, false);
            }

            // The mirror transition: when the shown device stops being connected, the save button
            // is hidden and focus falls back to the device list, or to the close button if the
            // list cannot take it.
            if (saveButton.GetDisplay() && !connected)
            {
                saveButton.SetDisplay(false);
                Focus(devicesList.Then(closeButton), false);
            }

            // Don't continue updating the UI if we are not showing any device
            if (device == null)
            {
                return;
            }

            selectedDeviceName.text = device.Name ?? "";
            selectedDeviceType.text = deviceType.Value.DisplayName();
            UpdateSelectedDeviceInterface(device);
            UpdateSelectedDeviceCurrentValue(device);
            UpdateSelectedDeviceClassicTrainerOptions(device);
            UpdateSelectedDeviceVirtualShifting();

            var sourceDevice = device.SourceDevices.FirstOrDefault();
            UpdateSelectedDeviceTable(sourceDevice);
            UpdateSelectedDeviceFooter(device, sourceDevice);
        }

        private void UpdateSelectedDeviceInterface(AbstractDevice device)
        {
            // A wrapper exposes its inner device, and a bare BaseDevice is used as it is. Any
            // other kind gives a null interface, which clears all four interface classes.
            var deviceInterface = ((device as SingleDeviceWrapper)?.Device ?? device as Backend.Device.BaseDevice)?.DeviceInfo.Interface;
            selectedDevice.EnableInClassList("bluetooth", deviceInterface == ConnectionInterface.BLE);
            selectedDevice.EnableInClassList("wifi", deviceInterface == ConnectionInterface.WFTNP);
            selectedDevice.EnableInClassList("ant", deviceInterface == ConnectionInterface.ANT);
            selectedDevice.EnableInClassList("simulator", deviceInterface == ConnectionInterface.Simulator);
        }

        private void UpdateSelectedDeviceCurrentValue(AbstractDevice device)
        {
            var attribute = deviceType.Value.RequiredAttribute();
            // Types without a required attribute hide the value block in SetDeviceType, so it is
            // not updated here.
            if (attribute == SydenorAttribute.None || device is not ISampleSource sampleSource)
            {
                return;
            }

            var sample = sampleSource.CurrentValue(attribute);
            // No sample at all shows blanks. A sample that fails validation shows "--" with the
            // unit, so the rider sees that the sensor is live but its reading is unusable.
            if (sample == null)
            {
                selectedDeviceValue.text = "";
                selectedDeviceUnit.text = "";
            }
            else if (!TrainingSampleValidator.IsValid(sample))
            {
                selectedDeviceValue.text = "--";
                selectedDeviceUnit.text = attribute.ToUiAttribute().FormatAttributeUnit(UnitSystem)?.ToUpper();
            }
            else
            {
                var (valueText, unitText) = attribute.ToUiAttribute().FormatAttributeParts(sample.Value, UnitSystem);
                selectedDeviceValue.text = valueText;
                selectedDeviceUnit.text = unitText?.ToUpper();
            }
        }

        private void UpdateSelectedDeviceClassicTrainerOptions(AbstractDevice device)
        {
            if (deviceType != DeviceSourceType.CyclingSpeedToPower || device is not Backend.Device.ClassicTrainers.SpeedToPowerDevice sourceDevice)
            {
                return;
            }

            var trainer = sourceDevice.ClassicTrainer;
            // Tire size is optional. Without it the setup line ends after the trainer name and
            // resistance, for example "Brand Model (3)".
            var tireSize = deviceSetManager.BikeDeviceSet?.TireSize;

            if (trainer == null)
            {
                selectedDeviceClassicSetup.text = "";
                return;
            }

            var resistance = string.IsNullOrEmpty(trainer.ResistanceLevel) ? "" : $" ({trainer.ResistanceLevel})";
            var tire = tireSize == null ? "" : $", {tireSize.Name}";
            selectedDeviceClassicSetup.text = $"{trainer.Brand} {trainer.Name}{resistance}{tire}";
        }

        private void UpdateSelectedDeviceVirtualShifting()
        {
            if (deviceType != DeviceSourceType.CyclingControllable)
            {
                virtualShiftingLine.SetDisplay(false);
                return;
            }

            var bikeDeviceSet = deviceSetManager.BikeDeviceSet;
            // The toggle appears only for smart trainers whose bike device set supports it. A
            // missing device set counts as unsupported.
            var available = bikeDeviceSet?.SupportsVirtualShiftingToggle == true;
            virtualShiftingLine.SetDisplay(available);
            if (!available)
            {
                return;
            }

            // SetValueWithoutNotify keeps the poll from firing the change callback, which would
            // write the same value back to the device set every tick.
            virtualShiftingToggle.SetValueWithoutNotify(bikeDeviceSet.VirtualShiftingEnabled);
            virtualShiftingCustomizeButton.SetDisplay(bikeDeviceSet.VirtualShiftingEnabled);
        }

        private void SetVirtualShiftingEnabled(bool enabled)
        {
            var bikeDeviceSet = deviceSetManager.BikeDeviceSet;
            if (bikeDeviceSet == null)
            {
                return;
            }

            bikeDeviceSet.VirtualShiftingEnabled = enabled;
            // The customize button follows the new value at once instead of waiting for the next
            // poll.
            virtualShiftingCustomizeButton.SetDisplay(enabled);
        }

        private void OpenVirtualShiftingConfig()
        {
            Screens.Push(Screens.Create<VirtualShiftingConfigScreen>());
        }

        private void UpdateSelectedDeviceTable(Backend.Device.BaseDevice sourceDevice)
        {
            // Without a source device every cell is cleared, so details from a device shown
            // earlier do not linger.
            if (sourceDevice == null)
            {
                foreach (var label in selectedDeviceTableValues)
                {
                    label.text = "";
                }

                return;
            }

            var formatter = new DeviceInfoFormatter(sourceDevice);
            for (var i = 0; i < SelectedDeviceTableRows.Length; i++)
            {
                selectedDeviceTableValues[i].text = SelectedDeviceTableRows[i].Formatter(formatter);
            }
        }

        private void UpdateSelectedDeviceFooter(AbstractDevice device, Backend.Device.BaseDevice sourceDevice)
        {
            var connected = device.ConnectionStatus == DeviceConnectionStatus.Connected;
            selectedDeviceConnecting.SetDisplay(!connected);
            selectedDeviceConnected.SetDisplay(connected);

            // The battery block is hidden when the level is unknown. The bands are exclusive, for
            // example 60 gives level75, 25 gives level25 and 5 gives level5.
            var batteryLevel = sourceDevice?.DeviceInfo.BatteryLevel;
            selectedDeviceBattery.SetDisplay(batteryLevel != null);
            if (batteryLevel == null)
            {
                return;
            }

            selectedDeviceBatteryLabel.text = $"{batteryLevel.Value}%";
            selectedDeviceBattery.EnableInClassList("level100", batteryLevel.Value > 75);
            selectedDeviceBattery.EnableInClassList("level75", batteryLevel.Value is > 50 and <= 75);
            selectedDeviceBattery.EnableInClassList("level50", batteryLevel.Value is > 25 and <= 50);
            selectedDeviceBattery.EnableInClassList("level25", batteryLevel.Value is > 5 and <= 25);
            selectedDeviceBattery.EnableInClassList("level5", batteryLevel.Value <= 5);
        }

        private void DisconnectSelectedDevice()
        {
            // A smart trainer cannot be removed while an online race that allows only smart
            // trainers is in progress. The rider gets a warning and the screen stays open.
            if (deviceType == DeviceSourceType.CyclingControllable)
            {
                var onlineRace = trainingManager.GetTraining<RaceTraining>(t => t.OnlineRace.IsOnlySmartTrainers);
                if (onlineRace != null)
                {
                    new Toast(I18n.Training.Get("onlineRaceTrainerCanNotBeDisconnectedWarn", true), ToastStyle.Warning).Show();
                    return;
                }
            }
            
            deviceSetManager.SetSource(deviceType!.Value, null);
            // The source is cleared first so that releasing removed devices includes the one that
            // was just unassigned.
            deviceSetManager.ReleaseRemovedDevices();
            Close();
        }

        private void ChangeClassicTrainer()
        {
            Screens.Push(
                ClassicTrainerSetupScreen.CreateScreen(
                    ClassicTrainerSetupHelper.CreateClassicTrainerHelper(deviceSetManager),
                    OnClassicTrainerChanged));
        }

        private void OnClassicTrainerChanged(ClassicTrainerHelper helper)
        {
            ClassicTrainerSetupHelper.SetTrainerHelperToDeviceSet(deviceSetManager, helper);
            // The new trainer goes into the device set first, then the shown speed-to-power device
            // is set up again from it, so live power uses the new setup.
            if (CurrentlyShownDevice is Backend.Device.ClassicTrainers.SpeedToPowerDevice sourceDevice)
            {
                sourceDevice.InitTrainer(deviceSetManager.BikeDeviceSet?.ClassicTrainer);
            }
            else
            {
                Log.Warn("Trying to update classic trainer without a {DeviceType} shown", nameof(Backend.Device.ClassicTrainers.SpeedToPowerDevice));
            }
        }

        /// <summary>
        /// Widens the list past the current type. The filtered subtitle and button are swapped for
        /// the all-devices text, since pressing the button again would do nothing.
        /// </summary>
        private void ShowOtherDevicesFromEmptyView()
        {
            devicesList.ShowOtherDevices();

            emptyViewDescriptionFiltered.SetDisplay(false);
            emptyViewDescriptionAll.SetDisplay(true);
            emptyViewShowOtherButton.SetDisplay(false);
        }

        public void ShowHelp()
        {
            // Platforms without an external browser show the same page as a QR code to open on
            // another device.
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                UIUtils.OpenUrl("https://get-started.example/");
            }
            else
            {
                Screens.ShowUitkDialog(
                    QRDialog.Create(
                        QRDialogViewModelFactory.CreateFromStringUrl("https://get-started.example/", I18n.Get("SocialGetStartedContainerButton"))), true);
            }
        }

        /// <summary>
        /// By default every focusable element's directional navigation is tied to the root. The
        /// close button is then given explicit downward targets, tried in order.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            var elements = root
                .Query()
                .Where(x => x.focusable)
                .ToList();
            foreach (var element in elements)
            {
                element
                    .Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }

            closeButton
                .Navigation(navigation)
                .Down(virtualShiftingCustomizeButton, selectedDeviceDisconnectButton, elements);

            // Starting focus goes to the save button when it can take focus, and otherwise to the
            // close button.
            navigation.Default = saveButton.Then(closeButton);
        }
    }
}
