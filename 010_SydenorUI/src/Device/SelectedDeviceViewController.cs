/*
 * Drives a SelectedDeviceViewBase for one device source type. Each frame it picks up the device
 * that a pending connection or the DeviceSetManager assigns to that type, and it pushes name,
 * connection, signal, hardware info, trainer data and feature visibility into the view. It also
 * refreshes up to four live values about twice a second. SetSourceType must be called before
 * Start, which fetches the view from the same object. The view's buttons call the public methods,
 * which send crank-length commands, change the device set or pass the device to navigation actions
 * set by the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using PeldaRia.Logging;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Clocks;

namespace Sydenor.UI.Device
{
    public class SelectedDeviceViewController : ViewController, Caliburn.Micro.IHandle<DeviceConnectionStatusChangedMessage>
    {
        /// <summary>
        /// Navigation callbacks are set by the owner and invoked null-conditionally, so an unset
        /// one is simply skipped.
        /// </summary>
        public Action<BaseDevice> ShowCalibrationScreenAction { private get; set; }
        public Action<Action> ShowTrainerSelectionScreenAction { private get; set; }
        public Action<BaseDevice> ShowDebugScreenAction { private get; set; }
        public Action DeviceChangedAction { private get; set; }

        public event Action OnDisplayAllSensorsClick;

        private DeviceSetManager deviceSetManager;
        private SelectedDeviceViewBase view;
        private DeviceSourceType type;
        private global::PeldaRia.Utils.Units.UnitSystem userUnitSystem;

        private DeviceInfoFormatter infoFormatter;

        /// <summary>
        /// Device currently shown; null when nothing is assigned to this source type.
        /// </summary>
        private AbstractDevice device;
        /// <summary>
        /// When non-null, this overrides whatever the device set manager returns for the type.
        /// </summary>
        private AbstractDevice pendingConnectionDevice;

        /// <summary>
        /// Time of the last value refresh, compared against the clock in Update to throttle
        /// UpdateValues.
        /// </summary>
        private TimeSpan updateValuesTimestamp = TimeSpan.Zero;

        /// <summary>
        /// Trainer and tire size last pushed to the view; UpdateTrainer compares against them so
        /// unchanged data is not resent every frame.
        /// </summary>
        private ClassicTrainerParameters classicTrainer;

        private TireSize tireSize;

        /// <summary>
        /// Verbose logging needs both debug level on the logger and the DebugAnyDeviceAdapter
        /// config flag.
        /// </summary>
        private bool Debug
        {
            get { return this.log.IsDebugEnabled && AppConfig.Devices.DebugAnyDeviceAdapter; }
        }

        protected override void Awake()
        {
            base.Awake();
            this.deviceSetManager = Caliburn.Micro.IoC.Get<DeviceSetManager>();
            this.userUnitSystem = Caliburn.Micro.IoC.Get<IUserProfileManager>().GetUser().UnitSystem;
        }

        protected override void Start()
        {
            base.Start();

            // The view must sit on the same object; once it is assigned, SetSourceType refuses to
            // run.
            this.view = this.GetComponent<SelectedDeviceViewBase>();

            this.view.SetSourceType(this.type);

            // This runs after the view is assigned, because switching device writes the shifting
            // switch value into the view.
            this.InitDeviceIfChanged();
        }

        protected void Update()
        {
            // This is checked every frame, so a device swapped in the set manager, or a new
            // pending device, shows up without any notification.
            this.InitDeviceIfChanged();

            if (this.device == null)
            {
                this.view.ShowEmpty(true);
                return;
            }

            var baseDevice = this.device;
            this.UpdateBaseDeviceCommonInfo(baseDevice);

            if (this.device is SpeedToPowerDevice speedToPowerDevice)
            {
                this.UpdateTrainer(speedToPowerDevice);
            }

            {
                // Calibration is offered only for power and controllable types, and only while the
                // device is connected.
                this.view.ShowCalibration =
                    (this.type == DeviceSourceType.CyclingPower || this.type == DeviceSourceType.CyclingControllable) && this.device.IsConnected;
            }

            this.view.ShowCrank = this.type == DeviceSourceType.CyclingPower && this.device.IsConnected && this.device.SupportsCommands(CommandType.RequestCrankLength);

            this.view.ShowDebugSupportsGearing = false;

            this.view.ShowDebugButton(this.type == DeviceSourceType.CyclingControllable && this.ShowDebugButton(this.device));

            this.view.ShowEmpty(false);

            this.UpdateVirtualShiftingSwitchVisibility();
            this.UpdateInfo();

            // Values refresh at most about every half second, because the timestamp is reset to
            // Clock.Now after each refresh.
            if (Clock.SecondsSince(updateValuesTimestamp) > 0.5)
            {
                // A device that is not an ISampleSource passes null, which UpdateValues ignores.
                this.UpdateValues(this.device as ISampleSource);
                updateValuesTimestamp = global::PeldaRia.Utils.Clocks.Clock.Now;
            }
        }

        /// <summary>
        /// ShowDebugButton checks this first; when it is false the debug button stays hidden
        /// whatever the device.
        /// </summary>
        private bool allowDebugButton = true;

        public void SetPendingConnectionDevice(BaseDevice pendingDevice)
        {
            this.pendingConnectionDevice = pendingDevice;
        }

        public void Handle(DeviceConnectionStatusChangedMessage message)
        {
            var device = this.device;
            // The message is matched by address against each underlying source device, so a status
            // change of any part of a composite device triggers the refresh.
            if (device != null && device.SourceDevices.Any(baseDevice=> baseDevice.Address == message.Device?.Address))
            {
                this.GetCrankLength();
                this.LogDevice();
            }
        }

        public void SetSourceType(DeviceSourceType value)
        {
            if (this.view != null)
            {
                // Start hands the source type to the view, so a later change would leave the view
                // on the old type.
                throw new InvalidOperationException("DeviceSourceType must be set before view is initialized");
            }

            type = value;
        }

        public void DisplayAllSensors()
        {
            OnDisplayAllSensorsClick?.Invoke();
        }

        public void RemoveDevice()
        {
            // Clears the assignment for this type; unless a pending device is set, the next
            // frame's InitDeviceIfChanged then shows no device.
            this.deviceSetManager.SetSource(this.type, null);
        }

        public void SetCrankLength(string text)
        {
            // Does nothing unless the device is connected and accepts crank-length commands.
            if (!this.device.IsConnected || !this.device.SupportsCommands(CommandType.RequestCrankLength))
            {
                return;
            }

            try
            {
                // The running indicator is cleared either by the command's response callback or
                // right away when sending fails.
                this.view.SetSetCrankRunning(true);
                // Parsing uses the current culture, and text that does not parse throws into the
                // catch below, which only logs a warning.
                double value = double.Parse(text);
                if (!this.device.SendCommand(CommandFactory.SetCrankLength(value, response =>
                {
                    this.view.SetSetCrankRunning(false);
                    if (!response.IsSuccess)
                    {
                        this.log.Warn("Set crank length failed");
                    }
                })))
                {
                    this.view.SetSetCrankRunning(false);
                    this.log.Warn("Sending crank length failed");
                }
            }
            catch (Exception ex)
            {
                this.log.Warn(ex, "Unable to parse {Text} to crank length", text);
            }
        }

        public void GetCrankLength()
        {
            // Sets the view's request indicator only when the device is connected and supports the
            // crank-length command.
            if (this.device.IsConnected && this.device.SupportsCommands(CommandType.RequestCrankLength))
            {
                this.view.SetRequestCrankRunning(true);
            }
        }

        /// <summary>
        /// Opens the calibration screen on the device itself (a trainer's resistance controller is
        /// unwrapped, as for the debug screen); a device of no single hardware only logs a warning.
        /// </summary>
        public void NavigateToCalibrationScreen()
        {
            var calibrationDevice = (this.device as ResistanceController)?.Device ?? this.device as BaseDevice;
            if (calibrationDevice != null)
            {
                this.ShowCalibrationScreenAction?.Invoke(calibrationDevice);
                return;
            }

            this.log.Warn("Trying to navigate to calibration screen with {Device} that does not support calibration", this.device.Name);
        }

        public void NavigateToTrainerSelectionScreen()
        {
            // The callback handed to the screen reads this.device when it runs. It re-initialises
            // the trainer from the bike set's classic trainer only if a SpeedToPowerDevice is
            // still shown, and otherwise it logs a warning.
            this.ShowTrainerSelectionScreenAction?.Invoke(() =>
            {
                if (this.Debug)
                {
                    this.log.Debug("Trainer changed");
                }

                if (!(this.device is SpeedToPowerDevice speedToPowerDevice))
                {
                    this.log.Warn("Trying to update trainer to no {Name}", nameof(SpeedToPowerDevice));
                    return;
                }

                speedToPowerDevice.InitTrainer(this.deviceSetManager.BikeDeviceSet?.ClassicTrainer);
            });
        }

        public void NavigateToDebugScreen()
        {
            BaseDevice debugDevice;
            // A ResistanceController is unwrapped to its underlying device; any other device is
            // used directly if it is a BaseDevice.
            debugDevice = (this.device as ResistanceController)?.Device ?? this.device as BaseDevice;

            // The debug screen opens only for hardware that declares the controllable source type.
            if (debugDevice != null && debugDevice.DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable))
            {
                this.ShowDebugScreenAction?.Invoke(debugDevice);
            }
            else
            {
                this.log.Warn("Trying to navigate to debug screen with {Device} that does not support resistance control", this.device?.Name);
            }
        }

        /// <summary>
        /// False when no device is assigned, since the null-propagated status never equals
        /// Connected.
        /// </summary>
        public bool DeviceConnected() => this.device?.ConnectionStatus == DeviceConnectionStatus.Connected;

        private void InitDeviceIfChanged()
        {
            // A pending device takes precedence: while it is set, the manager is ignored and only
            // a different pending instance counts as a change. Without one, the shown device is
            // compared with the manager's by reference; for example, if D1 is shown and the
            // manager now returns D2, D2 becomes the device.
            if (this.pendingConnectionDevice != null)
            {
                if (ReferenceEquals(this.pendingConnectionDevice, this.device))
                {
                    return;
                }
            }
            else if (ReferenceEquals(this.device, this.deviceSetManager.GetDevice(this.type)))
            {
                return;
            }

            this.device = this.pendingConnectionDevice ?? this.deviceSetManager.GetDevice(this.type);

            // With no bike device set, the switch starts on.
            this.SetInitialShiftingSwitchValue(this.deviceSetManager.BikeDeviceSet?.VirtualShiftingEnabled ?? true);

            // A null device also ends in the catch, because reading SourceDevices throws; the
            // previous formatter then stays in place.
            try
            {
                this.infoFormatter = new DeviceInfoFormatter(this.device.SourceDevices.FirstOrDefault());
                this.GetCrankLength();
                this.LogDevice();
            }
            catch
            {
                // not available yet, do not blow up
            }

            if (this.device is ISampleSource sampleSource)
            {
                var supportedAttributes = sampleSource.SupportedAttributes.ToArray();
                // The view has four value slots, so extra attributes are reported, and only once
                // per set of device addresses.
                if (supportedAttributes.Length > 4)
                {
                    this.log.Once("More then 4 attributes for device", string.Join(", ", this.device.SourceDevices.Select(baseDevice => baseDevice.Address)))
                        ?.Warn("More then 4 attributes for device {Device} {DeviceType}: {Attributes}", this.device?.Name, this.type.ToSingleValueList(), string.Join(", ", supportedAttributes));
                }
            }

            // Fires on every switch, also when the new device is null.
            this.DeviceChangedAction?.Invoke();
        }

        private void UpdateTrainer(SpeedToPowerDevice speedToPowerDevice)
        {
            // Trainer IDs and tire-size names (case-insensitive) are compared, and two nulls count
            // as equal, so the view is only updated on a real change.
            if (this.classicTrainer?.TrainerId != speedToPowerDevice.ClassicTrainer.TrainerId
                || !string.Equals(this.tireSize?.Name, this.deviceSetManager.BikeDeviceSet?.TireSize?.Name, StringComparison.OrdinalIgnoreCase))
            {
                this.classicTrainer = speedToPowerDevice.ClassicTrainer;
                this.tireSize = this.deviceSetManager.BikeDeviceSet?.TireSize;
                this.view.SetTrainerData(this.classicTrainer, this.tireSize);
            }
        }

        private void UpdateBaseDeviceCommonInfo(AbstractDevice baseDevice)
        {
            this.view.SetName(baseDevice.Name);
            this.view.SetConnectionStatus(baseDevice.ConnectionStatus);
            this.view.SetSignalStrength(baseDevice.SignalStrength);
        }

        private void UpdateInfo()
        {
            if (this.infoFormatter != null)
            {
                this.view.SetBattery(this.infoFormatter.GetBatteryStatus());
                this.view.SetManufacturer(this.infoFormatter.GetManufacturer());
                this.view.SetFwRevision(this.infoFormatter.GetFwRevision());
                this.view.SetSwRevision(this.infoFormatter.GetSwRevision());
                this.view.SetHwRevision(this.infoFormatter.GetHwRevision());
                this.view.SetSerial(this.infoFormatter.GetSerial());
                this.view.SetModel(this.infoFormatter.GetModel());
                this.view.SetLocation(this.infoFormatter.GetLocation());
            }
        }

           private void UpdateVirtualShiftingSwitchVisibility()
        {
            // The virtual shifting switch only concerns controllable devices; for other types its
            // visibility is left as it is.
            if (this.type != DeviceSourceType.CyclingControllable)
            {
                return;
            }

            var supportsVirtualShiftingToggle = this.deviceSetManager.BikeDeviceSet?.SupportsVirtualShiftingToggle ?? false;
            this.view.SetVirtualShiftingSwitchVisibility(supportsVirtualShiftingToggle);
        }

        private void SetInitialShiftingSwitchValue(bool value)
        {
            this.view.SetVirtualShiftingSwitch(value);
        }

        public void OnVirtualShiftingChanged(bool value)
        {
            this.deviceSetManager.SetVirtualShiftingEnabled(value);
        }

        private void UpdateValues(ISampleSource sampleSource)
        {
            if (sampleSource == null)
            {
                return;
            }

            // Only attributes with a live value and a UI mapping are shown, in the order given by
            // FilterAndSortAttributes.
            var displayableAttributes = this.FilterAndSortAttributes(sampleSource)
                .Where(attribute => attribute.ToUiAttribute() != UiSydenorAttribute.None).ToArray();

            for (int i = 0; i < 4; i++)
            {
                // When fewer than four attributes qualify, ElementAtOrDefault yields the enum's
                // default value for the remaining slots, and that value's current sample decides
                // what the slot shows.
                var carouselAttribute = displayableAttributes.ElementAtOrDefault(i);
                var sample = sampleSource.CurrentValue(carouselAttribute);
                // A null sample clears the slot; an invalid sample shows "N/A" but keeps the unit.
                if (sample == null)
                {
                    this.view.SetValueUnits(i, null, null);
                }
                else if (!TrainingSampleValidator.IsValid(sample))
                {
                    this.view.SetValueUnits(
                        i,
                        "N/A",
                        carouselAttribute.ToUiAttribute().FormatAttributeUnit(this.userUnitSystem)
                    );
                }
                else
                {
                    this.view.SetValueUnits(
                        i,
                        carouselAttribute.ToUiAttribute().FormatAttributeParts(sample.Value, this.userUnitSystem)
                    );
                }
            }
        }

        private void LogDevice()
        {
            if (this.Debug)
            {
                var sampleSource = this.device as ISampleSource;
                // The logged calibration flag repeats the type condition that Update uses for
                // ShowCalibration, without the connection check.
                this.log.Debug("Device source type: {Type} (supports show calibration: {CalibrationSupport}, connection status: {ConnectionStatus}, supported attributes: [{SupportedAttributes}])",
                    this.type,
                    this.type == DeviceSourceType.CyclingPower || this.type == DeviceSourceType.CyclingControllable,
                    this.device?.ConnectionStatus,
                    sampleSource?.SupportedAttributes);
            }
        }

        private IEnumerable<SydenorAttribute> FilterAndSortAttributes(ISampleSource sampleSource)
        {
            // The source type's required attribute gets sort key 1 and the others their own Order
            // value. OrderBy is stable, so ties keep the device's listing order.
            return sampleSource.SupportedAttributes
                .Where(attribute => sampleSource.CurrentValue(attribute) != null)
                .OrderBy(attribute => this.type.RequiredAttribute() == attribute ? 1 : attribute.Order());
        }

        private bool ShowDebugButton(AbstractDevice absDevice)
        {
            if (!this.allowDebugButton)
            {
                return false;
            }

            // The button is hidden when there is no device, when the device is disconnected, or
            // when it lacks the controllable source type.
            if (absDevice == null || !absDevice.IsConnected || !absDevice.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable))
            {
                return false;
            }

            // The checks below run on the wrapped hardware, so that its adapter type can be
            // recognised.
            if (absDevice is ResistanceController resistanceController)
            {
                absDevice = resistanceController.Device;
            }

            // Each transport has its own config flag; the button shows only when the hardware's
            // type matches a transport whose flag is on.
            var isAntAdapter = absDevice is Backend.Device.Ant.AntDevice && AppConfig.Devices.DebugAntAdapter;
            var isBleAdapter = absDevice is Backend.Device.Ble.BleDevice && AppConfig.Devices.DebugBleAdapter;
            var isSimAdapter = absDevice is Backend.Device.Simulator.SimulatorDevice && AppConfig.Devices.DebugDeviceAdapter;
            return isAntAdapter || isBleAdapter || isSimAdapter;
        }
    }
}
