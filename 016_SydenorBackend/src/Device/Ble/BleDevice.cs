/*
 * Manages one Bluetooth LE device from connection through to a ready set of service handlers, and
 * exposes their samples, commands and metadata as a single device. The constructor looks up the
 * peripheral and starts a connect. A successful connect triggers service discovery, and
 * CreateServices then builds one handler per recognised service id. Some services are held in
 * pendingServices until their characteristics, a PnP ID or the manufacturer name arrive.
 * CheckAndSetConnectionStatus marks the device Connected once nothing is pending or still
 * Preparing. Commands and attribute reads are routed to the best service through the priority
 * lists in BleApiPriorities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Client.Model;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ble.Battery;
using Sydenor.Backend.Device.Ble.Bkool;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.CycleOps;
using Sydenor.Backend.Device.Ble.CyclingPower;
using Sydenor.Backend.Device.Ble.Csc;
using Sydenor.Backend.Device.Ble.Cycplus;
using Sydenor.Backend.Device.Ble.DeviceInformation;
using Sydenor.Backend.Device.Ble.Elite;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Ble.HeartRate;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Norrator;
using Sydenor.Backend.Device.Ble.Rsc;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.StagesCycling;
using Sydenor.Backend.Device.Ble.Tacx;
using Sydenor.Backend.Device.Ble.TechnoGym;
using Sydenor.Backend.Device.Ble.Wahoo;
using Sydenor.Backend.Device.Ble.Wattbike;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Logging;
using PeldaRia.Utils;
using FtmsFixType = Sydenor.Backend.Device.Ble.Service.FixType;
using CpsFixType = Sydenor.Backend.Device.Ble.Service.FixType;

namespace Sydenor.Backend.Device.Ble
{
    public class BleDevice : BaseDevice
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Ids of every service the peripheral advertised, including ones no handler is created
        /// for. The vendor checks (IsElite, IsBkool, IsWattbike, SkipZwiftCustomService) read this
        /// set, and it is cleared only on Release.
        /// </summary>
        private readonly HashSet<Guid> allServices = new HashSet<Guid>();
        /// <summary>
        /// Shared with the service handlers built here; each handler receives this same interface
        /// for its own reads and writes.
        /// </summary>
        protected readonly IBleHwInterface hwInterface;
        private readonly IFeatureFlagManager featureFlagManager;
        /// <summary>
        /// Set once CreateServices has finished its loop. Until then CheckAndSetConnectionStatus
        /// returns early, so characteristic callbacks that complete during creation cannot mark the
        /// device Connected too soon.
        /// </summary>
        private bool servicesCreated;
        private BlePeripheralInfo peripheral;
        private readonly DeviceInfo.DeviceInfoBuilder deviceInfoBuilder;

        /// <summary>
        /// Live handler instances. Routing, capabilities and DeviceInfo rebuilding all read this
        /// set, and a handler that reports Failed is removed from it.
        /// </summary>
        private readonly HashSet<BleService> services = new HashSet<BleService>();
        /// <summary>
        /// Services whose handler cannot be built yet because they wait for characteristic
        /// discovery, a PnP ID or the manufacturer name. The device stays out of Connected while
        /// this set is non-empty.
        /// </summary>
        private readonly HashSet<BleServiceInfo> pendingServices = new HashSet<BleServiceInfo>();
        /// <summary>
        /// Only handlers whose service id is in this set get their SampleChanged forwarded through
        /// BleServiceSampleChanged.
        /// </summary>
        private readonly HashSet<Guid> listenSamplesServices = new HashSet<Guid>
        {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.HeartRate,
            BleApi.Services.Csc,
            BleApi.Services.Rsc,
            BleApi.Services.Bkool,
            BleApi.Services.CyclingPower,
            BleApi.Services.FitnessMachine,
            BleApi.Services.TacxFec
        };

        /// <summary>
        /// Handlers whose service id is in this set get CharacteristicChanged wired to
        /// BleServiceCharacteristicChanged, which feeds the DeviceInfo builder.
        /// </summary>
        private readonly HashSet<Guid> listenCharacteristicsServices = new HashSet<Guid>
        {
            BleApi.Services.DeviceInfo,
            BleApi.Services.Battery,
            BleApi.Services.HeartRate,
            BleApi.Services.Csc,
            BleApi.Services.Rsc,
            BleApi.Services.CyclingPower,
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2
        };

        /// <summary>
        /// Verbose logging needs both the logger's debug level and the app-level device debug
        /// switch.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleDevice;
        /// <summary>
        /// Set when a connect fails with error code 11. Nothing in this class clears it, so
        /// ConnectToPeripheralIfPossible stops starting automatic connects for the rest of this
        /// instance's life.
        /// </summary>
        public bool OutOfChannelConnectFail { get; private set; }

        /// <summary>
        /// The argument checks run after the base constructor. If Bluetooth is off at construction,
        /// peripheral stays null and the connect is deferred until BluetoothStateChangedEvent
        /// reports On.
        /// </summary>
        internal BleDevice(DeviceInfo info,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ICommandTransformer commandTransformer,
            IEventAggregator messenger = null,
            IFeatureFlagManager featureFlagManager = null
        ) : base(info, settings, commandTransformer, messenger)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", "DeviceInfo can not be null when creating new BleDevice.");
            }

            if (info.Address == null)
            {
                throw new ArgumentNullException("info", "Address can not be null when creating new BleDevice");
            }

            this.hwInterface = hwInterface ?? throw new ArgumentNullException("hwInterface");
            this.featureFlagManager = featureFlagManager;

            // Subscribed before the peripheral lookup so that a later On transition can retry the
            // lookup and the connect.
            hwInterface.BluetoothStateChangedEvent += BluetoothStateChangedEvent;

            peripheral = GetPeripheral(info);

            // The builder is seeded from the DeviceInfo the base class holds. Every later metadata
            // update accumulates in it and is applied through UpdateDeviceInfo.
            deviceInfoBuilder = new DeviceInfo.DeviceInfoBuilder(DeviceInfo);

            ConnectToPeripheralIfPossible();
        }

        protected override DeviceInfo.DeviceInfoBuilder DeviceInfoBuilder => deviceInfoBuilder;

        #region Device

        /// <summary>
        /// Releasing twice only logs. Otherwise it releases every handler, clears all discovery
        /// state and detaches both hardware events, so late native callbacks are caught by
        /// IgnoreCallbackOnReleasedDevice.
        /// </summary>
        protected internal override void Release()
        {
            if (ConnectionStatus == DeviceConnectionStatus.Released)
            {
                Log.Info("[{Device}] Calling {Method} on already released {DeviceType}", DeviceLogFormatter.ToLogObject(peripheral), "Release", "BleDevice");
                return;
            }

            base.Release();
            foreach (var service in services)
            {
                service.Release();
            }

            pnPId = null;
            allServices.Clear();
            services.Clear();
            pendingServices.Clear();
            if (peripheral != null)
            {
                // This unsubscribe runs only when a peripheral exists, because GetPeripheral
                // subscribes the disconnect handler only when it returns a non-null peripheral.
                hwInterface.PeripheralDisconnectedEvent -= PeripheralDisconnected;
                hwInterface.ReleasePeripheral(peripheral);
            }

            hwInterface.BluetoothStateChangedEvent -= BluetoothStateChangedEvent;
        }

        /// <summary>
        /// Skipped when already Disconnected. The callback passed here is normally
        /// PeripheralDisconnected, so the usual cleanup and reconnect path runs afterwards.
        /// </summary>
        private void Disconnect(PeripheralDisconnectedCallback callback)
        {
            if (ConnectionStatus != DeviceConnectionStatus.Disconnected)
            {
                hwInterface.DisconnectPeripheral(peripheral, callback);
            }
        }

        /// <summary>
        /// Routes the command to the highest-priority service that supports it, or completes it as
        /// NotSupported and returns false when none does.
        /// </summary>
        protected override bool SendCommandCore(Command command)
        {
            var service = GetBestServiceForCommand(command.Type);
            if (service == null)
            {
                command.InvokeAction(CommandResponseCode.NotSupported);
                return false;
            }

            // A sim-parameters command bound for the FTMS service is chained behind a system
            // weight command when any service supports one. The original command is sent only if
            // the weight write succeeds; otherwise it is completed with the weight command's
            // response code.
            if (command.Type == CommandType.SetSimParameters && BleApi.Services.FitnessMachine.Equals(service.ServiceInfo.Id))
            {
                var weightService = GetBestServiceForCommand(CommandType.SetSystemWeight);
                if (weightService != null)
                {
                    var cbWrap = CommandFactory.SetSystemWeight(
                        status =>
                        {
                            if (status.IsSuccess)
                            {
                                service.SendCommand(command);
                            }
                            else
                            {
                                command.InvokeAction(status.ResponseCode);
                            }
                        }
                    );
                    // In this branch the returned value reflects only whether the weight command
                    // was dispatched, not the outcome of the sim-parameters command.
                    return weightService.SendCommand(cbWrap);
                }
            }

            return service.SendCommand(command);
        }

        #endregion

        /// <summary>
        /// Only a service that currently holds a valid value for the attribute is considered, so
        /// the result is null when no service has one yet.
        /// </summary>
        public override TrainingSample CurrentValue(SydenorAttribute attribute)
        {
            var service = GetBestServiceForAttribute(attribute, true);
            return service?.CurrentValue(attribute);
        }

        public override CommandType SupportedCommands => DeviceInfo.SupportedCommands;

        public override bool SupportsCapability(DeviceCapability capability)
        {
            // True if any live handler supports the capability. With no services created, this
            // returns false.
            return services.Any(s => s.SupportsCapability(capability));
        }

        /// <summary>
        /// Requires both the FTMS id and the IsElite id among the advertised services.
        /// CheckDeviceSpecials uses this to flag the FTMS handler.
        /// </summary>
        public bool RequiresStartTrainingSession()
        {
            return allServices.Contains(BleApi.Services.FitnessMachine) && IsElite();
        }

        private bool IsElite()
        {
            return allServices.Contains(BleApi.Services.EliteTrainers);
        }

        private bool IsBkool()
        {
            return allServices.Contains(BleApi.Services.Bkool);
        }

        private bool IsWattbike()
        {
            return allServices.Contains(BleApi.Services.WattbikeAtom) || allServices.Contains(BleApi.Services.WattbikeAtomX);
        }

        /// <summary>
        /// Example: FTMS advertised with IndoorBikeData and no treadmill, stair climber, step
        /// climber or rower characteristic gives true. Adding RowerData gives false, and no
        /// IndoorBikeData gives false.
        /// </summary>
        private bool ShouldApplyFtmsInclinationFix(IList<BleCharacteristicInfo> characteristics)
        {
            if (allServices.Contains(BleApi.Services.FitnessMachine))
            {
                if (characteristics.Any(ch => ch.Id.Equals(BleApi.Characteristics.IndoorBikeData)))
                {
                    return characteristics.All(ch =>
                        ch.Id != BleApi.Characteristics.TreadmillData
                        && ch.Id != BleApi.Characteristics.StairClimberData
                        && ch.Id != BleApi.Characteristics.StepClimberData
                        && ch.Id != BleApi.Characteristics.RowerData);
                }
            }

            return false;
        }

        /// <summary>
        /// Matches the marker anywhere in the manufacturer name, ignoring case. A null manufacturer
        /// yields false.
        /// </summary>
        private bool ShouldApplyFtmsBodyToneFix()
        {
            return DeviceInfo.Manufacturer?.Contains("TFMODU", StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        /// <summary>
        /// Off drops the connection through the normal disconnect callback. On retries the
        /// peripheral lookup, which fails while Bluetooth is off, and then attempts a connect. Any
        /// state outside the listed enum values throws.
        /// </summary>
        private void BluetoothStateChangedEvent(IBleHwInterface sender, BleState state)
        {
            switch (state)
            {
                case BleState.Off:
                    Disconnect(PeripheralDisconnected);
                    break;
                case BleState.On:
                    if (peripheral == null)
                    {
                        peripheral = GetPeripheral(DeviceInfo);
                    }

                    ConnectToPeripheralIfPossible();
                    break;
                case BleState.Unknown:
                case BleState.Unavailable:
                case BleState.Unauthorize:
                case BleState.Reseting:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Starts a connect only when a peripheral exists, Bluetooth is On, the device is
        /// Disconnected and no channel exhaustion has been recorded. Each failed connect and each
        /// disconnect comes back here for a retry.
        /// </summary>
        private void ConnectToPeripheralIfPossible()
        {
            if (peripheral == null)
            {
                return;
            }

            if (!hwInterface.BleState.Equals(BleState.On) || ConnectionStatus != DeviceConnectionStatus.Disconnected || OutOfChannelConnectFail)
            {
                return;
            }

            // The status is set to Connecting before the call, so a re-entrant call from another
            // event sees a non-Disconnected status and does not start a second connect.
            ConnectionStatus = DeviceConnectionStatus.Connecting;
            try
            {
                hwInterface.ConnectPeripheral(peripheral, PeripheralConnectedAction);
            }
            catch (UnauthorizedAccessException)
            {
                // Without the hardware interface's permission to connect, the status returns to
                // Disconnected. No retry is scheduled from here.
                ConnectionStatus = DeviceConnectionStatus.Disconnected;
            }
        }

        /// <summary>
        /// Returns null when Bluetooth is not On, when the lookup yields nothing, or when the
        /// lookup throws either of the two caught exceptions. The disconnect handler is attached
        /// only on success.
        /// </summary>
        private BlePeripheralInfo GetPeripheral(DeviceInfo info)
        {
            if (hwInterface.BleState != BleState.On)
            {
                return null;
            }

            try
            {
                var result = LoadPeripheral(info);
                if (result == null)
                {
                    Log.Info("[{Device}] Unable to get peripheral from native plugin", DeviceLogFormatter.ToLogObject(info));
                }
                else
                {
                    hwInterface.PeripheralDisconnectedEvent += PeripheralDisconnected;
                }

                return result;
            }
            catch (ArgumentNullException e)
            {
                Log.Error(e, "[{Device}] Unable to instantiate {Name}: Null Address", DeviceLogFormatter.ToLogObject(info), nameof(BleDevice));
            }
            catch (BlePeripheralInfoParseException e)
            {
                Log.Error(e, "[{Device}] Unable to instantiate {Name}: {Message}", DeviceLogFormatter.ToLogObject(info), nameof(BleDevice), e.Message);
            }

            return null;
        }

        /// <summary>
        /// Virtual so a subclass can supply the peripheral some other way. The default resolves it
        /// by the device address.
        /// </summary>
        protected virtual BlePeripheralInfo LoadPeripheral(DeviceInfo info)
        {
            return hwInterface.GetPeripheral(info.Address);
        }

        private bool IsReleasedOrDisposed => Disposed || ConnectionStatus == DeviceConnectionStatus.Released;

        /// <summary>
        /// Native callbacks can arrive after Release or Dispose. Returning true tells the caller to
        /// drop the callback instead of touching cleared state.
        /// </summary>
        private bool IgnoreCallbackOnReleasedDevice(BlePeripheralInfo sender, string callbackName)
        {
            if (!IsReleasedOrDisposed)
            {
                return false;
            }

            Log.Warn("Native BLE callback received after the device was released, ignoring it [Device: {Device}], [Callback: {Callback}], [Sender :{Sender}]",
                DeviceLogFormatter.ToLogObject(DeviceInfo), callbackName, DeviceLogFormatter.ToLogObject(sender));
            return true;
        }

        private void PeripheralConnectedAction(IBleHwInterface hwInterface, BlePeripheralInfo sender, BleResponse response)
        {
            if (IgnoreCallbackOnReleasedDevice(sender, nameof(PeripheralConnectedAction)))
            {
                return;
            }

            // The status is still Connecting here, because the device only becomes Connected after
            // services are created and prepared in CheckAndSetConnectionStatus.
            if (response.IsSuccess)
            {
                ConnectionStatus = DeviceConnectionStatus.Connecting;
                hwInterface.DiscoverServices(peripheral, ServicesDiscoveredAction);
            }
            else
            {
                // Error code 11 sets the flag that blocks further automatic connects, so the
                // ConnectToPeripheralIfPossible call below then returns without reconnecting. Any
                // other error leads to an immediate new attempt.
                if (response.Error?.Code is 11)
                {
                    OutOfChannelConnectFail = true;
                    Log.Warn("[{Device}] Connect failed: Out of BLE channels", DeviceLogFormatter.ToLogObject(peripheral));
                }
                else
                {
                    if (Debug)
                    {
                        Log.Debug("[{Device}] Connect failed: {Error}", DeviceLogFormatter.ToLogObject(peripheral), response.Error);
                    }
                }

                ConnectionStatus = DeviceConnectionStatus.Disconnected;
                ConnectToPeripheralIfPossible();
            }
        }

        /// <summary>
        /// The hardware interface raises this event for every peripheral, so events for other
        /// addresses are ignored.
        /// </summary>
        private void PeripheralDisconnected(IBleHwInterface hwInterface, BlePeripheralInfo sender, BleResponse args)
        {
            if (!sender.MatchAddress(peripheral.Address))
            {
                return;
            }

            if (Debug)
            {
                Log.Debug("[{Device}] Disconnected: {Args}", DeviceLogFormatter.ToLogObject(peripheral), args);
            }

            ConnectionStatus = DeviceConnectionStatus.Disconnected;
            foreach (var service in services)
            {
                service.Release();
            }

            // Handlers and the PnP ID are dropped, but allServices and pendingServices are kept.
            // The reconnect below runs discovery again and rebuilds the handlers.
            pnPId = null;
            services.Clear();
            ConnectToPeripheralIfPossible();
        }

        private void ServicesDiscoveredAction(IBleHwInterface hwInterface, BlePeripheralInfo sender, BleResponse<List<BleServiceInfo>> response)
        {
            if (IgnoreCallbackOnReleasedDevice(sender, nameof(ServicesDiscoveredAction)))
            {
                return;
            }

            // A failed or empty discovery result is treated as a lost connection, so
            // PeripheralDisconnected clears state and a reconnect is attempted.
            if (!response.IsSuccess || response.Data.IsNullOrEmpty())
            {
                Log.Warn("[{Device}] Unable to discover services: {Response}", DeviceLogFormatter.ToLogObject(peripheral), response);
                Disconnect(PeripheralDisconnected);
                return;
            }

            // All ids are recorded before any handler is built, so the vendor checks inside
            // CreateServices see every advertised service regardless of discovery order.
            allServices.UnionWith(response.Data.Select(service => service.Id));
            if (Debug)
            {
                Log.Debug("[{Device}] Services discovered: {Services}", DeviceLogFormatter.ToLogObject(peripheral), response.Data.Select(info => info.Id.ToLogString()));
            }

            CreateServices(response.Data);
        }

        /// <summary>
        /// Maps each service id to a handler. Cycling power, FTMS and Elite go through async
        /// characteristic discovery, and CycleOps may be deferred. Unrecognised ids produce no
        /// handler but still appear in the BLE service list given to the builder.
        /// </summary>
        private void CreateServices(IReadOnlyCollection<BleServiceInfo> discoveredServices)
        {
            foreach (var service in discoveredServices.ToList())
            {
                BleService instance = null;
                if (service.MatchGuid(BleApi.Services.DeviceInfo))
                {
                    instance = new DeviceInformationService(service, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.Battery))
                {
                    instance = new BatteryService(service, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.HeartRate))
                {
                    instance = new HeartRateService(service, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.Csc))
                {
                    instance = new CscService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.Rsc))
                {
                    instance = new RscService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.CyclingPower))
                {
                    // These three branches leave instance null; the handler is added later from a
                    // characteristic discovery callback.
                    CreateCyclingPowerService(service);
                }
                else if (service.MatchGuid(BleApi.Services.CycleOps))
                {
                    instance = CreateCycleOpsService(service);
                }
                else if (service.MatchGuid(BleApi.Services.FitnessMachine))
                {
                    CreateFtmsService(service);
                }
                else if (service.MatchGuid(BleApi.Services.EliteTrainers))
                {
                    CreateEliteService(service);
                }
                else if (service.MatchGuid(BleApi.Services.StagesConfiguration))
                {
                    instance = new StagesService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.TacxFec))
                {
                    instance = new TacxFecService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.Bkool))
                {
                    // The choice between the two handler types depends only on the advertised
                    // device name.
                    if (BkoolUtils.IsBkoolBikeV2(DeviceInfo.Name) || BkoolUtils.IsZycleBike(DeviceInfo.Name))
                    {
                        instance = new BkoolBikeServiceV2(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger);
                    }
                    else
                    {
                        instance = new BkoolTrainerService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                    }
                }
                else if (service.MatchGuid(BleApi.Services.TechnoGymSt))
                {
                    instance = new TechnoGymService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (WattbikeUtils.IsWattbikeService(service))
                {
                    instance = new WattbikeService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger);
                }
                else if ((service.MatchGuid(BleApi.Services.ZwiftV1) || service.MatchGuid(BleApi.Services.ZwiftV2)) && !SkipZwiftCustomService())
                {
                    var zwiftDeviceType = ZwiftUtils.GetDeviceType(DeviceInfo.ManufacturerData);

                    // Example: an unknown device type whose supported sources include both
                    // RemoteControl and CyclingControllable counts as having a location sensor and
                    // keeps type Unknown. With RemoteControl but no CyclingControllable, the type
                    // becomes ZcsRemoteControl.
                    var hasLocationSensor = zwiftDeviceType == ZwiftDeviceType.Unknown &&
                                            DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl) && DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable);

                    if (zwiftDeviceType == ZwiftDeviceType.Unknown &&
                        DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl) &&
                        !hasLocationSensor)
                    {
                        zwiftDeviceType = ZwiftDeviceType.ZcsRemoteControl;
                    }

                    // The two branches differ only in write type: with response when IsElite,
                    // without response otherwise.
                    if (IsElite())
                    {
                        instance = new ZwiftService(zwiftDeviceType, service, messenger, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, BleCharacteristicWriteType.WriteWithResponse, hasLocationSensor, this.featureFlagManager);
                    }
                    else
                    {
                        instance = new ZwiftService(zwiftDeviceType, service, messenger, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, BleCharacteristicWriteType.WriteWithoutResponse, hasLocationSensor, this.featureFlagManager);
                    }
                }
                else if (service.MatchGuid(BleApi.Services.WahooStearingAndBreaking))
                {
                    instance = new WahooSteeringAndBreakingService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger, FixType.None);
                }
                else if (service.MatchGuid(BleApi.Services.TaxcTrainingService))
                {
                    instance = new TacxTrainingService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger, FixType.None);
                }
                else if (service.MatchGuid(BleApi.Services.CycplusBc2) && 
                         CycplusUtils.IsCycplusBc2(DeviceInfo.Name, allServices, DeviceInfo.ManufacturerData))
                {
                    instance = new CycplusBc2Service(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                }
                else if (service.MatchGuid(BleApi.Services.Norrator))
                {
                    instance = new NorratorService(service, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger);
                }

                // AddService ignores null, so ids that were unrecognised, deferred or skipped add
                // nothing here.
                AddService(instance);
            }

            // After this flag is set, the status check can complete if no service went pending and
            // none is still Preparing.
            servicesCreated = true;
            deviceInfoBuilder.WithBleServices(discoveredServices.Select(s => s.Id.ToString()));
            CheckAndSetConnectionStatus();
        }

        /// <summary>
        /// Returns true only for a successful characteristic discovery on a live device. A failed
        /// discovery drops the service from pending and rechecks status, so one bad service does
        /// not block Connected.
        /// </summary>
        private bool CheckPendingServiceCharacteristicsResponse(BleServiceInfo serviceInfo, BleResponse bleResponse)
        {
            if (IsReleasedOrDisposed)
            {
                return false;
            }

            if (bleResponse.IsSuccess)
            {
                return true;
            }

            pendingServices.Remove(serviceInfo);
            CheckAndSetConnectionStatus();
            return false;
        }

        /// <summary>
        /// Marks the service pending until characteristics arrive. The overload below then builds
        /// the handler and passes the discovered list into AddService.
        /// </summary>
        private void CreateCyclingPowerService(BleServiceInfo serviceInfo)
        {
            pendingServices.Add(serviceInfo);
            hwInterface.DiscoverCharacteristic(serviceInfo, (hw, info, bleResponse) =>
            {
                if (CheckPendingServiceCharacteristicsResponse(serviceInfo, bleResponse))
                {
                    CreateCyclingPowerService(serviceInfo, bleResponse);
                }
            });
        }

        private void CreateCyclingPowerService(BleServiceInfo serviceInfo, BleResponse<List<BleCharacteristicInfo>> response)
        {
            if (IsReleasedOrDisposed)
            {
                return;
            }

            BleService service;
            // These three fixes are always applied. The vendor checks below add flags; for
            // example, a device with both Wattbike and Elite ids gets the base three plus
            // WattbikeEndian and both EliteDiretoX flags.
            var cpsFixType = CpsFixType.StrydMissingCrankRevolution
                             | CpsFixType.V3BadCrankRevolutionData
                             | CpsFixType.CyclingPowerFeature16BitResponse;

            if (IsWattbike())
            {
                cpsFixType |= CpsFixType.WattbikeEndian;
            }
            if (IsElite())
            {
                cpsFixType |= CpsFixType.EliteDiretoXMissingCrankRevolution | CpsFixType.EliteDiretoXMissingSecondByteFlagsData;
            }

            if (IsBkool())
            {
                cpsFixType |= CpsFixType.CyclingPowerFeatureExtraCadenceFlag;
            }

            // A WahooControlPoint characteristic selects WahooService over the standard handler.
            // When that happens, CheckAndSetConnectionStatus later removes the FTMS handler.
            if (response.Data.Any(characteristicInfo => characteristicInfo.MatchGuid(BleApi.Characteristics.WahooControlPoint)))
            {
                service = new WahooService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, cpsFixType);
            }
            else
            {
                service = new CyclingPowerService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, cpsFixType);
            }

            AddService(service, response);
        }

        /// <summary>
        /// When the DeviceInfo service is present, the handler is deferred until
        /// ProcessPendingCycleOpsService runs, either on the PnP ID or when DeviceInfo turns out to
        /// have no PnP ID or fails. Without DeviceInfo, the product type is Unknown.
        /// </summary>
        private BleService CreateCycleOpsService(BleServiceInfo serviceInfo)
        {
            if (allServices.Contains(BleApi.Services.DeviceInfo))
            {
                pendingServices.Add(serviceInfo);
                return null;
            }

            return new CycleOpsService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, ProductType.Unknown);
        }

        /// <summary>
        /// Holds the FTMS characteristic discovery result until the manufacturer name is known,
        /// because some fix flags depend on DeviceInfo.Manufacturer.
        /// </summary>
        private BleResponse<List<BleCharacteristicInfo>> ftmsCharacteristicsResponse;

        #region FTMS

        /// <summary>
        /// Two inputs must both be ready before the handler is built: the characteristic list and,
        /// if DeviceInfo exists, the manufacturer name. Whichever arrives last calls
        /// TryProcessPendingFtmsService.
        /// </summary>
        private void CreateFtmsService(BleServiceInfo serviceInfo)
        {
            ftmsCharacteristicsResponse = null;
            waitingForManufacturerName = allServices.Contains(BleApi.Services.DeviceInfo);
            pendingServices.Add(serviceInfo);
            hwInterface.DiscoverCharacteristic(serviceInfo,
                (_, _, bleResponse) =>
                {
                    if (CheckPendingServiceCharacteristicsResponse(serviceInfo, bleResponse))
                    {
                        ftmsCharacteristicsResponse = bleResponse;
                        // A non-empty manufacturer already in DeviceInfo also counts as ready,
                        // even if the waiting flag was not cleared.
                        if (!waitingForManufacturerName || !string.IsNullOrEmpty(DeviceInfo.Manufacturer))
                        {
                            TryProcessPendingFtmsService();
                        }
                    }
                });
        }

        /// <summary>
        /// Safe to call repeatedly. Once AddService removes the FTMS entry from pendingServices,
        /// later calls find no service info and return.
        /// </summary>
        private void TryProcessPendingFtmsService()
        {
            if (IsReleasedOrDisposed)
            {
                return;
            }

            var serviceInfo = pendingServices.FirstOrDefault(s => s.MatchGuid(BleApi.Services.FitnessMachine));
            if (serviceInfo == null || ftmsCharacteristicsResponse == null || !ftmsCharacteristicsResponse.IsSuccess)
            {
                return;
            }

            // A CycleOpsFtmsSystemWeight characteristic selects the CycleOps FTMS handler. It gets
            // no fix flags and receives no discovered list.
            if (ftmsCharacteristicsResponse.Data.Any(characteristicInfo => characteristicInfo.MatchGuid(BleApi.Characteristics.CycleOpsFtmsSystemWeight)))
            {
                var cycleOpsService = new CycleOpsFtmsService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
                AddService(cycleOpsService);
                return;
            }

            // Example: a manufacturer name containing the marker on an indoor bike without
            // treadmill or rower data gets the two base flags plus the Bodytone and inclination
            // flags.
            var ftmsFixType = FtmsFixType.FtmsFeature7ByteResponse | FtmsFixType.OrekaFtmsFeatureEmpty;
            if (ShouldApplyFtmsBodyToneFix())
            {
                ftmsFixType |= FtmsFixType.BodytoneFtmsBikeSimulationMissing;
            }

            if (IsWattbike() || ShouldApplyFtmsInclinationFix(ftmsCharacteristicsResponse.Data))
            {
                ftmsFixType |= FtmsFixType.FtmsInclinationInsteadOfBikeSimulation;
            }

            BleService service = new FtmsService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, ftmsFixType);
            AddService(service, ftmsCharacteristicsResponse);
        }

        #endregion

        #region Elite

        /// <summary>
        /// Marks the service pending and builds the handler in the overload below once its
        /// characteristics arrive.
        /// </summary>
        private void CreateEliteService(BleServiceInfo serviceInfo)
        {
            pendingServices.Add(serviceInfo);
            hwInterface.DiscoverCharacteristic(serviceInfo,
                (hw, info, bleResponse) =>
                {
                    if (CheckPendingServiceCharacteristicsResponse(serviceInfo, bleResponse))
                    {
                        CreateEliteService(serviceInfo, bleResponse);
                    }
                });
        }

        private void CreateEliteService(BleServiceInfo serviceInfo, BleResponse<List<BleCharacteristicInfo>> response)
        {
            if (IsReleasedOrDisposed)
            {
                return;
            }

            BleService service = null;
            // With a square or buttons status characteristic, a handler is built only when neither
            // Zwift id was advertised. If one was, no Elite handler is created.
            if (response.Data.Any(characteristicInfo => characteristicInfo.MatchGuid(BleApi.Characteristics.EliteStatusSquareBike)
                                                        || characteristicInfo.MatchGuid(BleApi.Characteristics.EliteStatusButtonsBike)))
            {
                if (!allServices.Contains(BleApi.Services.ZwiftV1) && !allServices.Contains(BleApi.Services.ZwiftV2))
                {
                    service = new EliteSquareService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, messenger);
                }
            }
            else
            {
                service = new EliteService(serviceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated);
            }

            if (service != null)
            {
                AddService(service, response);
            }
            else
            {
                // No handler was created, so the entry must leave pending here or the device would
                // never reach Connected.
                pendingServices.Remove(serviceInfo);
                CheckAndSetConnectionStatus();
            }
        }

        #endregion

        /// <summary>
        /// Removing the pending entry before characteristic discovery starts means that any status
        /// check triggered by the handler's state changes already sees the service as no longer
        /// pending.
        /// </summary>
        private void AddService(BleService service, BleResponse<List<BleCharacteristicInfo>> scanCharacteristicsResponse = null)
        {
            if (service == null)
            {
                return;
            }

            services.Add(service);
            AddListeners(service);

            pendingServices.Remove(service.ServiceInfo);
            service.DiscoverCharacteristics(scanCharacteristicsResponse);
        }

        private void AddListeners(BleService service)
        {
            if (listenCharacteristicsServices.Any(s => service.ServiceInfo.MatchGuid(s)))
            {
                service.CharacteristicChanged += BleServiceCharacteristicChanged;
            }

            if (listenSamplesServices.Any(s => service.ServiceInfo.MatchGuid(s)))
            {
                service.SampleChanged += BleServiceSampleChanged;
            }
        }

        /// <summary>
        /// Several services can report the same attribute. A sample is forwarded only when its
        /// sender is the best service with a valid value for that attribute, so each attribute
        /// comes from one source.
        /// </summary>
        private void BleServiceSampleChanged(object sender, TrainingSample sample)
        {
            var service = sender as BleService;
            if (service != null && service.MatchGuid(GetBestServiceForAttribute(sample.Type, true)))
            {
                sampleChanged?.Call(this, sample);
            }
        }

        /// <summary>
        /// The first matching case wins. A battery value whose level is null fails its guard, so
        /// the later cases are tested instead.
        /// </summary>
        private void BleServiceCharacteristicChanged(BleService service, BaseCharacteristicValue value)
        {
            switch (value)
            {
                case SensorLocationValue sensorLocation:
                    deviceInfoBuilder.WithLocation(CharacteristicEnumToString.ToString(sensorLocation.SensorLocation));
                    UpdateDeviceInfo();
                    break;

                case BodySensorLocationValue sensorLocation:
                    deviceInfoBuilder.WithLocation(CharacteristicEnumToString.ToString(sensorLocation.SensorLocation));
                    UpdateDeviceInfo();
                    break;

                case IBatteryLevelValue batteryLevel when batteryLevel.BatteryLevel != null:
                    deviceInfoBuilder.WithBatteryLevel(batteryLevel.BatteryLevel.Value);
                    UpdateDeviceInfo();
                    break;

                // These fields only update the builder; they are published by the
                // DeviceInfo-service check after the switch.
                case UTF8StringValue utf8StringValue:
                    if (BleApi.Characteristics.ManufactureNameString.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithManufacturer(utf8StringValue.Value);
                    }
                    else if (BleApi.Characteristics.ModelNumber.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithModel(utf8StringValue.Value);
                    }
                    else if (BleApi.Characteristics.SerialNumber.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithSerial(utf8StringValue.Value);
                    }
                    else if (BleApi.Characteristics.FirmwareRevision.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithFwRevision(utf8StringValue.Value);
                    }
                    else if (BleApi.Characteristics.HardwareRevision.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithHwRevision(utf8StringValue.Value);
                    }
                    else if (BleApi.Characteristics.SoftwareRevision.Equals(utf8StringValue.Id))
                    {
                        deviceInfoBuilder.WithSwRevision(utf8StringValue.Value);
                    }

                    break;

                case PnPIdCharacteristicValue pnpIdCharacteristicValue:
                    pnPId = pnpIdCharacteristicValue.PnPId;
                    deviceInfoBuilder.WithPnPId(pnpIdCharacteristicValue.PnPId);
                    // The PnP ID determines the CycleOps product type, so a deferred CycleOps
                    // handler is built now.
                    ProcessPendingCycleOpsService();
                    break;

                case IDeviceInfoValue deviceInfoValue:
                    if (deviceInfoValue.Manufacturer != null)
                    {
                        deviceInfoBuilder.WithManufacturer(deviceInfoValue.Manufacturer);
                    }

                    if (deviceInfoValue.ModelNumber != null)
                    {
                        deviceInfoBuilder.WithModel(deviceInfoValue.ModelNumber);
                    }

                    if (deviceInfoValue.SerialNumber != null)
                    {
                        deviceInfoBuilder.WithSerial(deviceInfoValue.SerialNumber);
                    }

                    if (deviceInfoValue.FwRevision != null)
                    {
                        deviceInfoBuilder.WithFwRevision(deviceInfoValue.FwRevision);
                    }

                    if (deviceInfoValue.HwRevision != null)
                    {
                        deviceInfoBuilder.WithHwRevision(deviceInfoValue.HwRevision);
                    }

                    UpdateDeviceInfo();
                    break;
            }

            // Every DeviceInfo-service value triggers a rebuild once connected. The manufacturer
            // name forces a rebuild even before Connected, so DeviceInfo.Manufacturer is set
            // before the pending FTMS handler chooses its fix flags.
            if (service.ServiceInfo.MatchGuid(BleApi.Services.DeviceInfo))
            {
                var updateDeviceInfo = value.Id.Equals(BleApi.Characteristics.ManufactureNameString);
                UpdateDeviceInfo(updateDeviceInfo);
                if (updateDeviceInfo)
                {
                    waitingForManufacturerName = false;
                    TryProcessPendingFtmsService();
                }
            }
        }

        /// <summary>
        /// True while the FTMS handler waits for the manufacturer name. Set when FTMS is found
        /// alongside DeviceInfo, and cleared when the name arrives or when DeviceInfo fails or
        /// lacks that characteristic.
        /// </summary>
        private bool waitingForManufacturerName;

        #region Service State

        /// <summary>
        /// Releases any deferred work tied to DeviceInfo. If DeviceInfo fails, or reports a state
        /// without the PnP ID or manufacturer name characteristic, the waiting CycleOps and FTMS
        /// handlers are built with what is known.
        /// </summary>
        private void ServiceStateChanged(BleService service, ServiceState state)
        {
            if (state == ServiceState.Failed)
            {
                services.Remove(service);
                if (service.ServiceInfo.MatchGuid(BleApi.Services.DeviceInfo))
                {
                    ProcessPendingCycleOpsService();
                    waitingForManufacturerName = false;
                    TryProcessPendingFtmsService();
                }
            }
            else
            {
                // Without a PnP ID characteristic no PnP value will arrive, so CycleOps is built
                // now with an Unknown product type.
                if (service.ServiceInfo.MatchGuid(BleApi.Services.DeviceInfo) 
                    && !service.Characteristics.Any(info => info.MatchGuid(BleApi.Characteristics.PnPId)))
                {
                    ProcessPendingCycleOpsService();
                }

                if (service.ServiceInfo.MatchGuid(BleApi.Services.DeviceInfo) 
                    && !service.Characteristics.Any(info => info.MatchGuid(BleApi.Characteristics.ManufactureNameString)))
                {
                    waitingForManufacturerName = false;
                    TryProcessPendingFtmsService();
                }
            }

            CheckAndSetConnectionStatus();
        }

        /// <summary>
        /// The device becomes Connected only after creation finishes, nothing is pending and no
        /// handler is Preparing. Every state change, failed discovery and skipped handler calls
        /// this again, so the last one to settle completes the connection.
        /// </summary>
        private void CheckAndSetConnectionStatus()
        {
            if (!servicesCreated)
            {
                return;
            }

            if (pendingServices.Count > 0)
            {
                return;
            }

            if (services.Any(s => s.State.Equals(ServiceState.Preparing)))
            {
                return;
            }

            if (services.OfType<WahooService>().Any()) //remove ftms for wahoo
            {
                services.Remove(services.FirstOrDefault(s => s.ServiceInfo.MatchGuid(BleApi.Services.FitnessMachine)));
            }

            // Forced because UpdateDeviceInfo otherwise skips work until Connected. DeviceInfo is
            // rebuilt before the status changes, so Connected is never seen with pre-connection
            // metadata.
            UpdateDeviceInfo(true);
            ConnectionStatus = DeviceConnectionStatus.Connected;
        }

        /// <summary>
        /// Runs after each DeviceInfo rebuild, applying flags that need manufacturer or model data,
        /// which only becomes available after the handlers exist.
        /// </summary>
        private void CheckDeviceSpecials()
        {
            var ftmsService = GetService<FtmsService>(BleApi.Services.FitnessMachine);
            if (ftmsService != null && RequiresStartTrainingSession())
            {
                Log.Info("[{Device}] {Session}: {Manufacturer}", DeviceLogFormatter.ToLogObject(peripheral), nameof(RequiresStartTrainingSession), DeviceInfo.Manufacturer);
                ftmsService.RequiresStartTrainingSession = true;
            }

            var bkoolTrainerService = GetService<BkoolTrainerService>(BleApi.Services.Bkool);
            if (bkoolTrainerService != null)
            {
                Log.Info("[{Device}]: {Manufacturer} {Model}", DeviceLogFormatter.ToLogObject(peripheral), DeviceInfo.Manufacturer, DeviceInfo.ModelNumber);
                if (BkoolUtils.ShouldApplyBkoolPowerAdjustment(DeviceInfo.ModelNumber))
                {
                    bkoolTrainerService.PowerAdjustmentAllowed = true;
                }
            }
        }

        /// <summary>
        /// Returns the first handler with that service id, or null if it is not of type T.
        /// </summary>
        private T GetService<T>(Guid service) where T : BleService => services.FirstOrDefault(s => s.ServiceInfo.MatchGuid(service)) as T;

        /// <summary>
        /// Includes an attribute when some service supports it, ignoring whether it has a value
        /// yet. For the four prioritised attributes, services missing from the priority list do not
        /// count.
        /// </summary>
        private IEnumerable<SydenorAttribute> GetAttributesFromBestServices()
        {
            return EnumUtils<SydenorAttribute>.GetValues().Where(attribute => GetBestServiceForAttribute(attribute, false) != null);
        }

        private DeviceSourceType GetSupportedSourceTypesFromServices()
        {
            // Example: if CyclingPower and CyclingSpeedToPower are both supported, HasFlag on the
            // combined value is true and CyclingSpeedToPower is cleared, leaving CyclingPower.
            // With only one of them, nothing changes.
            var supportedSources = EnumUtils<DeviceSourceType>.GetValues()
                .Where(type => GetBestServiceForSourceType(type) != null)
                .Aggregate(DeviceSourceType.None, (current, s) => current | s);

            if (supportedSources.HasFlag(DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower))
            {
                supportedSources &= ~DeviceSourceType.CyclingSpeedToPower;
            }

            return supportedSources;
        }

        #endregion

        private void ServiceCapabilitiesUpdated(BleService service)
        {
            UpdateDeviceInfo();
        }

        /// <summary>
        /// For the listed control commands, services are ordered by the bike-controllable
        /// priorities. A supporting service missing from that list is dropped. Other commands take
        /// the first supporting service in set enumeration order.
        /// </summary>
        private BleService GetBestServiceForCommand(CommandType command)
        {
            var services = this.services.Where(service => service.SupportsCommands(command)).ToArray();

            switch (command)
            {
                case CommandType.SetTargetPower:
                case CommandType.SetSimParameters:
                case CommandType.GetCurrentGear:
                case CommandType.SetTargetGear:
                case CommandType.GetResistanceControlType:
                case CommandType.SetResistanceControlType:
                case CommandType.SetCircumference:
                case CommandType.SupportGearing:
                case CommandType.RequestFtmsControl:
                    services = OrderServicesByPriorities(services, BleApiPriorities.BikeControllablePriorities);
                    break;
            }

            return services.FirstOrDefault();
        }

        private BleService GetBestServiceForAttribute(SydenorAttribute attribute, bool requireValidValue)
        {
            var services = this.services.Where(service => service.SupportsAttribute(attribute));
            if (requireValidValue)
            {
                services = services.Where(s => s.HasValidValue(attribute));
            }

            var bleServices = services.ToArray();
            // For Power on a qualifying model, a Bkool handler with a valid value bypasses the
            // priority ordering. If it has no valid value, selection falls back to the priorities.
            if (attribute == SydenorAttribute.Power && BkoolUtils.ShouldApplyBkoolPowerAdjustment(DeviceInfo.ModelNumber))
            {
                if (bleServices.Any(s => s.ServiceInfo.MatchGuid(BleApi.Services.Bkool)))
                {
                    var bkoolTrainerService = bleServices.FirstOrDefault(s => s.ServiceInfo.MatchGuid(BleApi.Services.Bkool));
                    if (bkoolTrainerService != null && bkoolTrainerService.HasValidValue(attribute))
                    {
                        return bkoolTrainerService;
                    }
                }
            }
            return OrderServicesByPriorities(bleServices, attribute).FirstOrDefault();
        }

        /// <summary>
        /// Always ordered through the priority list for the source type, so a service not in that
        /// list is never returned even if it supports the type.
        /// </summary>
        public BleService GetBestServiceForSourceType(DeviceSourceType type)
        {
            return OrderServicesByPriorities(services.Where(service => service.SupportedSourceTypes.HasFlag(type)), BleApiPriorities.GetPrioritiesForSourceType(type)).FirstOrDefault();
        }

        public T GetService<T>()
        {
            return services.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Only Cadence, Distance, Power and Speed are reordered. Other attributes keep the set's
        /// enumeration order.
        /// </summary>
        private static IEnumerable<BleService> OrderServicesByPriorities(IEnumerable<BleService> availableServices, SydenorAttribute attribute)
        {
            switch (attribute)
            {
                case SydenorAttribute.Cadence:
                case SydenorAttribute.Distance:
                case SydenorAttribute.Power:
                case SydenorAttribute.Speed:
                    availableServices = OrderServicesByPriorities(availableServices, BleApiPriorities.GetPrioritiesForAttribute(attribute));
                    break;
            }

            return availableServices;
        }

        /// <summary>
        /// Filters as well as sorts. Example: priorities [A, B] with services [B, C, A] gives [A,
        /// B], and C is dropped.
        /// </summary>
        private static BleService[] OrderServicesByPriorities(IEnumerable<BleService> availableServices, Guid[] priorities)
        {
            return availableServices
                .Where(service => priorities.Contains(service.ServiceInfo.Id))
                .OrderBy(service => priorities.IndexOf(service.ServiceInfo.Id)).ToArray();
        }

        /// <summary>
        /// Runs from the PnP ID callback or from DeviceInfo state changes. After the first run
        /// AddService clears the pending entry, so later calls find nothing and return.
        /// </summary>
        private void ProcessPendingCycleOpsService()
        {
            if (IsReleasedOrDisposed)
            {
                return;
            }

            var cycleOpsServiceInfo = pendingServices.FirstOrDefault(info => info.MatchGuid(BleApi.Services.CycleOps));
            if (cycleOpsServiceInfo == null)
            {
                return;
            }

            CycleOpsService service;
            if (pnPId != null)
            {
                service = new CycleOpsService(cycleOpsServiceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, CycleOpsProductTypeHelper.CreateFromProductPnpId(pnPId.Value));
            }
            else
            {
                service = new CycleOpsService(cycleOpsServiceInfo, Settings, hwInterface, ServiceStateChanged, ServiceCapabilitiesUpdated, ProductType.Unknown);
            }

            AddService(service);
        }

        /// <summary>
        /// Set from the DeviceInfo PnP characteristic and cleared on release and disconnect. It
        /// decides the CycleOps product type.
        /// </summary>
        private PnPId? pnPId;

        /// <summary>
        /// No-op unless Connected or forced. The rebuild keeps the current name and manufacturer
        /// data, combines the command flags of all services, lists characteristic ids per service
        /// id, and derives attributes and source types from the best services.
        /// </summary>
        private void UpdateDeviceInfo(bool forceUpdate = false)
        {
            if (ConnectionStatus != DeviceConnectionStatus.Connected && !forceUpdate)
            {
                return;
            }

            if (DeviceInfoBuilder == null)
            {
                Log.Error("Can not update Device Info -> DeviceInfoBuilder is null.");
                return;
            }

            DeviceInfo = deviceInfoBuilder
                .WithName(DeviceInfo.Name)
                .WithManufacturerData(DeviceInfo.ManufacturerData)
                .WithSupportedCommand(services?.Where(s => s != null).Aggregate(CommandType.None, (current, s) => current | s.SupportedCommands) ?? default)
                .WithBleCharacteristics(services?
                        .Where(s => s?.ServiceInfo != null)
                        .ToDictionary(s => s.ServiceInfo.Id.ToString(),
                            s => (s.Characteristics ?? Array.Empty<BleCharacteristicInfo>())
                                .Where(c => c != null)
                                .Select(c => c.Id.ToString())) ??
                    new Dictionary<string, IEnumerable<string>>())
                .WithAttributes(GetAttributesFromBestServices())
                .WithSourceTypes(GetSupportedSourceTypesFromServices())
                .Build();

            // Runs after every successful rebuild, so the FTMS and Bkool flags pick up metadata
            // that arrived after the handlers were created.
            CheckDeviceSpecials();
        }

        /// <summary>
        /// Returns false while no peripheral exists.
        /// </summary>
        private bool SkipZwiftCustomService()
        {
            if (peripheral == null)
            {
                return false;
            }

            // A Zwift service is not created when a Wahoo steering and braking service or a Norrator
            // service is present.
            var hasActiveCus = allServices.Contains(BleApi.Services.WahooStearingAndBreaking)
                || allServices.Contains(BleApi.Services.Norrator);

            return hasActiveCus;
        }
    }
}
