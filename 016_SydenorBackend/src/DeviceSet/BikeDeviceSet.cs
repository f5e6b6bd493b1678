/*
 * Groups the bike-side sources (direct power, speed-to-power, heart rate, cadence, controllable
 * trainer and remote control) into one set and derives virtual-shifting state from the
 * controllable trainer. SetSource wraps raw devices before storing them: speed-only devices become
 * SpeedToPowerDevice with the current classic trainer parameters, controllable ones become
 * ResistanceController, and BLE remotes go through the controller factory. A change to the
 * controllable slot, a toggle of VirtualShiftingEnabled, or a device-info message while no adapter
 * exists leads to RebuildShifting, which disposes the old ShiftingAdapter and either builds a new
 * one or sends a disable command. A failed disable is remembered so callers can see
 * PendingDisableVirtualShiftingRetry and call RetryDisableVirtualShifting.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Device.Trainers;

namespace Sydenor.Backend.DeviceSet
{
    /// <summary>
    /// Implements IHandle&lt;DeviceInfoChangedMessage&gt; so that a delivered device-info message
    /// can build a shifting adapter that could not be built earlier.
    /// </summary>
    public class BikeDeviceSet : BaseDeviceSet, IDataSerializable<BikeDeviceSetData>, IHandle<DeviceInfoChangedMessage>
    {
        private const DeviceSourceType CyclingDeviceSet = DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower |
                                                          DeviceSourceType.HeartRate | DeviceSourceType.CyclingCadence | DeviceSourceType.CyclingControllable;
        private ClassicTrainerParameters classicTrainer;
        private TireSize tireSize;
        private readonly IVirtualGearManager virtualGearManager;
        /// <summary>
        /// Starts as true, so a newly created set builds a full virtual-gearing adapter as soon as
        /// a trainer that supports target gear is set.
        /// </summary>
        private bool virtualShiftingEnabled = true;
        /// <summary>
        /// Set by RebuildShifting when DisableVirtualShifting returns false. It is cleared at the
        /// start of every rebuild and after a successful retry.
        /// </summary>
        private bool disableVirtualShiftingSendFailed;
        private readonly IRemoteControlControllerFactory remoteControlControllerFactory;

        public BikeDeviceSet(IVirtualGearManager virtualGearManager, IRemoteControlControllerFactory remoteControlControllerFactory, IEventAggregator messenger) : base(messenger)
        {
            this.virtualGearManager = virtualGearManager ?? throw new ArgumentNullException(nameof(virtualGearManager));
            this.remoteControlControllerFactory = remoteControlControllerFactory ?? throw new ArgumentNullException(nameof(remoteControlControllerFactory));
        }

        public IShiftingAdapter ShiftingAdapter { get; private set; }

        public IShiftingController ShiftingController => ShiftingAdapter?.Controller;

        public override SourceDeviceType Type => SourceDeviceType.BikeDeviceSet;

        public BikeDeviceSetData ToData() => BikeDeviceSetData.From(this);

        /// <summary>
        /// Only a power source is needed, either a direct meter or speed-to-power.
        /// IsDeviceSetComplete is stricter.
        /// </summary>
        public override bool ReadyForTraining => PowerSource != null;

        public override DeviceSourceType SupportedSourceTypes => DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower | DeviceSourceType.HeartRate |
                                                                 DeviceSourceType.CyclingCadence | DeviceSourceType.CyclingControllable;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Setting the current value does nothing: there is no rebuild and no change event. A real
        /// change rebuilds shifting before notifying, so listeners already see the new adapter, or
        /// none.
        /// </summary>
        public bool VirtualShiftingEnabled
        {
            get { return virtualShiftingEnabled; }
            set
            {
                if (virtualShiftingEnabled == value)
                {
                    return;
                }

                virtualShiftingEnabled = value;
                RebuildShifting();
                OnDeviceSetChanged();
            }
        }

        public bool VirtualShiftingInitializedFromRemoteControl { get; set; }

        public bool SupportsVirtualShiftingToggle => ResistanceController?.SupportTargetGear ?? false;

        public bool IsVirtualShiftingActive
            => (ResistanceController?.SupportTargetGear ?? false) && virtualShiftingEnabled;

        /// <summary>
        /// True only when the last disable command failed, shifting is still off and the trainer
        /// still supports target gear. For example, if the trainer is replaced by one without
        /// target gear, this becomes false even though the flag stays set.
        /// </summary>
        public bool PendingDisableVirtualShiftingRetry
            => disableVirtualShiftingSendFailed && !virtualShiftingEnabled && (ResistanceController?.SupportTargetGear ?? false);

        /// <summary>
        /// Returns true and clears the failure flag only when DisableVirtualShifting returns true.
        /// With no controller the null result is not true, so the method returns false and logs the
        /// not-connected warning. Other failures return false silently.
        /// </summary>
        public bool RetryDisableVirtualShifting()
        {
            if (ResistanceController?.DisableVirtualShifting(virtualGearManager) == true)
            {
                disableVirtualShiftingSendFailed = false;
                return true;
            }
            if (ResistanceController?.Device.IsConnected != true)
            {
                Log.Warn("RetryDisableVirtualShifting failed because device is not connected");
            }
            return false;
        }

        public VirtualShiftingState VirtualShifting
        {
            get
            {
                // The shifting indicator is checked first, so a trainer with both an indicator and
                // target gear reports Integrated whatever the enabled flag is.
                if (ResistanceController?.HasShiftingIndicator ?? false)
                {
                    return VirtualShiftingState.Integrated;
                }

                if (ResistanceController?.SupportTargetGear ?? false)
                {
                    return virtualShiftingEnabled
                            ? VirtualShiftingState.SupportedOn
                            : VirtualShiftingState.SupportedOff;
                }

                return VirtualShiftingState.NotSupported;
            }
        }

        public override void SetSource(DeviceSourceType type, AbstractDevice source)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingSpeedToPower:
                    // Null and already-wrapped SpeedToPowerDevice instances are stored as they
                    // are.
                    if (source == null || source is SpeedToPowerDevice)
                    {
                        DoSetSource(type, source);
                        break;
                    }

                    // A raw device is wrapped with the ClassicTrainer parameters current at this
                    // moment. CheckSetSpeedToPowerSource accepts it only if it reports Speed and
                    // not Power.
                    if (source is BaseDevice device && CheckSetSpeedToPowerSource(device))
                    {
                        var speedToPowerDevice = new SpeedToPowerDevice(device, ClassicTrainer);
                        DoSetSource(DeviceSourceType.CyclingSpeedToPower, speedToPowerDevice);
                        break;
                    }

                    // Reached, for example, by a meter that reports both Speed and Power, or by a
                    // source that is not a BaseDevice.
                    throw new ArgumentException($"Type {source.GetType()} not supported by {nameof(BikeDeviceSet)} " +
                                                $"to be {type}", nameof(source));
                case DeviceSourceType.CyclingPower:
                case DeviceSourceType.HeartRate:
                case DeviceSourceType.CyclingCadence:
                // These types are stored unwrapped and trigger no shifting rebuild.
                case DeviceSourceType.DwfiDevice:
                case DeviceSourceType.HrSpeed:
                    DoSetSource(type, source);
                    break;
                case DeviceSourceType.RemoteControl:
                    if (source == null)
                    {
                        DoSetSource(type, null);
                        break;
                    }

                    // Only a BleDevice that passes CanSetAsSource is accepted. The slot then holds
                    // the controller built by the factory, not the device itself.
                    if (source is BleDevice bleDevice && CanSetAsSource(bleDevice, DeviceSourceType.RemoteControl))
                    {
                        DoSetSource(DeviceSourceType.RemoteControl, remoteControlControllerFactory.CreateRemoteControlController(bleDevice));
                        break;
                    }

                    throw new ArgumentException($"Type {source.GetType()} not supported by {nameof(BikeDeviceSet)} " +
                                                $"to be RemoteControlController", nameof(source));
                case DeviceSourceType.CyclingControllable:
                    if (source == null)
                    {
                        DoSetSource(DeviceSourceType.CyclingControllable, null);
                        break;
                    }

                    // The DoSetSource override below rebuilds shifting for this slot, including
                    // when the slot is cleared with null.
                    if (source is BaseDevice baseDevice && CanSetAsSource(baseDevice, DeviceSourceType.CyclingControllable))
                    {
                        var resistanceController = new ResistanceController(baseDevice);
                        DoSetSource(DeviceSourceType.CyclingControllable, resistanceController);
                        break;
                    }

                    throw new ArgumentException($"Type {source.GetType()} not supported by {nameof(BikeDeviceSet)} " +
                                                $"to be ResistanceController", nameof(source));
                default:
                    throw new ArgumentException($"Type {type} not supported by {this.GetType().FullName}", nameof(type));
            }
        }

        /// <summary>
        /// The remote control is not required for completeness.
        /// </summary>
        public override bool IsDeviceSetComplete()
        {
            return PowerSource != null && HeartRateSource != null && CadenceSource != null && ResistanceController != null;
        }

        public bool IsPowerFromSpeed => PowerSource?.Type == SourceDeviceType.ClassicTrainer;

        /// <summary>
        /// A direct power meter takes precedence over speed-to-power when both slots are filled.
        /// </summary>
        public AbstractDevice PowerSource => GetSource(DeviceSourceType.CyclingPower) ?? GetSource(DeviceSourceType.CyclingSpeedToPower);

        public AbstractDevice HeartRateSource => GetSource(DeviceSourceType.HeartRate);

        public AbstractDevice RemoteControlSource => GetSource(DeviceSourceType.RemoteControl);

        public AbstractDevice CadenceSource => GetSource(DeviceSourceType.CyclingCadence);

        public ResistanceController ResistanceController => GetSource(DeviceSourceType.CyclingControllable) as ResistanceController;

        public RemoteControlController RemoteControlController => GetSource(DeviceSourceType.RemoteControl) as RemoteControlController;

        /// <summary>
        /// Empty unless the remote controller is connected. ConfiguredShiftInputs below returns the
        /// inputs even while the remote is disconnected.
        /// </summary>
        public RemoteControlInputSet ConnectedShiftInputs
            => RemoteControlController is { IsConnected: true } remote ? remote.SupportedShiftInputs : RemoteControlInputSet.Empty;

        public RemoteControlInputSet ConfiguredShiftInputs => RemoteControlController?.SupportedShiftInputs ?? RemoteControlInputSet.Empty;

        public ClassicTrainerParameters ClassicTrainer
        {
            set
            {
                // Trainers are compared only by TrainerId, and this runs before the null check.
                // Assigning null while the field is null therefore returns silently, and it throws
                // only when the current trainer has a non-null TrainerId.
                if (classicTrainer?.TrainerId == value?.TrainerId)
                {
                    return;
                }

                classicTrainer = value ?? throw new ArgumentException("Unable to set ClassicTrainer to null value");
                OnDeviceSetChanged();
            }

            get => classicTrainer;
        }

        public TireSize TireSize
        {
            set
            {
                // Sizes are compared by Name, ignoring case. Replacing "700 x 23C" with "700 x
                // 23c" is ignored even if the other values differ. A null assignment follows the
                // same order as ClassicTrainer.
                if (string.Equals(tireSize?.Name, value?.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                tireSize = value ?? throw new ArgumentException("Unable to set TireSize to null value");
                OnDeviceSetChanged();
            }
            get => tireSize;
        }

        void IHandle<DeviceInfoChangedMessage>.Handle(DeviceInfoChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            // An existing adapter is kept. Only a missing adapter is retried, for example when the
            // trainer's capabilities were not yet known at the last rebuild.
            if (ShiftingAdapter == null)
            {
                RebuildShifting();
            }
        }

        protected override void DoSetSource(DeviceSourceType type, AbstractDevice device)
        {
            // The base class stores the source first so that RebuildShifting reads the new
            // ResistanceController.
            base.DoSetSource(type, device);
            if (type == DeviceSourceType.CyclingControllable)
            {
                RebuildShifting();
            }
        }

        protected override void Dispose(bool disposing)
        {
            (ShiftingAdapter as IDisposable)?.Dispose();
            ShiftingAdapter = null;
            base.Dispose(disposing);
            // Notify listeners that ShiftingAdapter/ShiftingController now return null.
            OnDeviceSetChanged();
        }

        public void RebuildShifting()
        {
            // The gear is captured before disposal so the rebuilt adapter can continue from it.
            var currentGear = ShiftingAdapter?.Controller?.CurrentGear;
            (ShiftingAdapter as IDisposable)?.Dispose();
            ShiftingAdapter = null;
            disableVirtualShiftingSendFailed = false;

            var controller = ResistanceController;
            // With no controller, or one without virtual gearing, the adapter stays null and no
            // state is published.
            if (controller == null || !controller.SupportVirtualGearing)
            {
                return;
            }

            // The gear carries over only in Sim resistance mode. In any other mode the new adapter
            // starts without a preset gear.
            if (controller.ResistanceMode != ResistanceMode.Sim)
            {
                currentGear = null;
            }

            if (controller.SupportTargetGear)
            {
                if (virtualShiftingEnabled)
                {
                    ShiftingAdapter = new ShiftingAdapter(controller, virtualGearManager, messenger, currentGear);
                }
                else
                {
                    // When shifting is disabled no adapter is created, and the trainer is told to
                    // turn virtual shifting off. A false result is kept for the retry path.
                    disableVirtualShiftingSendFailed = !controller.DisableVirtualShifting(virtualGearManager);
                }
            }
            else if (controller.HasShiftingIndicator)
            {
                // A trainer with only an indicator gets an adapter without a gear manager and
                // without the captured gear.
                ShiftingAdapter = new ShiftingAdapter(controller, null, messenger);
            }

            // Explicitly publish the freshly created state.
            ShiftingAdapter?.PublishState();
        }

        /// <summary>
        /// Power goes to the direct-power slot when one is set, otherwise to speed-to-power. Speed
        /// always maps to speed-to-power.
        /// </summary>
        protected override DeviceSourceType MapToSampleSourceType(SydenorAttribute type) => type switch
        {
            SydenorAttribute.Speed => DeviceSourceType.CyclingSpeedToPower,
            SydenorAttribute.Cadence => DeviceSourceType.CyclingCadence,
            SydenorAttribute.PowerBalance or
                SydenorAttribute.TorqueEffectivenessLeft or SydenorAttribute.PedalSmoothnessLeft => DeviceSourceType.CyclingPower,
            SydenorAttribute.Power => GetSource(DeviceSourceType.CyclingPower) != null ? DeviceSourceType.CyclingPower : DeviceSourceType.CyclingSpeedToPower,
            _ => base.MapToSampleSourceType(type)
        };

        /// <summary>
        /// Fills only empty slots from one device, in the order power, controllable, remote,
        /// cadence, heart rate. One trainer can therefore fill several slots.
        /// </summary>
        protected override void SetNullSources(AbstractDevice device)
        {
            TrySetSourceIfNotSetYet(device, PowerSource, DeviceSourceType.CyclingPower);

            TrySetControllableIfNotSetYet(device);
            TrySetRemoteControllerIfNotSetYet(device);

            TrySetSourceIfNotSetYet(device, CadenceSource, DeviceSourceType.CyclingCadence);

            TrySetSourceIfNotSetYet(device, HeartRateSource, DeviceSourceType.HeartRate);
        }

        /// <summary>
        /// Calls RebuildShifting itself after SetSourceInternal. Any exception is swallowed so
        /// SetNullSources still continues with the cadence and heart-rate slots.
        /// </summary>
        private void TrySetControllableIfNotSetYet(AbstractDevice source)
        {
            try
            {
                if (ResistanceController == null &&
                    source is BaseDevice baseDevice &&
                    CanSetAsSource(baseDevice, DeviceSourceType.CyclingControllable))
                {
                    var resistanceController = new ResistanceController(baseDevice);
                    SetSourceInternal(resistanceController, DeviceSourceType.CyclingControllable);
                    RebuildShifting();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void TrySetRemoteControllerIfNotSetYet(AbstractDevice source)
        {
            try
            {
                // Accepts any BaseDevice that passes CanSetAsSource, whereas SetSource requires a
                // BleDevice for this slot.
                if (RemoteControlController == null &&
                    source is BaseDevice baseDevice &&
                    CanSetAsSource(baseDevice, DeviceSourceType.RemoteControl))
                {
                    var remoteControlController = remoteControlControllerFactory.CreateRemoteControlController(baseDevice);
                    SetSourceInternal(remoteControlController, DeviceSourceType.RemoteControl);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Null counts as acceptable. For example, a device with {Speed, Cadence} passes, while one
        /// with {Speed, Power} fails.
        /// </summary>
        private static bool CheckSetSpeedToPowerSource(ISampleSource source)
        {
            if (source == null)
            {
                return true;
            }

            // Must be a BaseDevice, because apparently if it is already set from BLE connecting set to wrong source type e.g. power, and 
            // because it is called from UI SetTheBestSources again te exception is thrown as speed is not set.
            return source is BaseDevice && source.SupportedAttributes.Contains(SydenorAttribute.Speed) &&
                   !source.SupportedAttributes.Contains(SydenorAttribute.Power);
        }
    }
}
