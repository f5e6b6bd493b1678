/*
 * Combines several transport-specific device adapters behind one IDeviceAdapter and forwards each
 * request to them. The constructor checks its required dependencies, then tries to build the ANT,
 * BLE, Wi-Fi (WahooFtnp) and simulator sub-adapters in that order. A sub-adapter whose constructor
 * throws is logged and left out, so the list can hold fewer than four. Aggregate answers are
 * folded from the sub-adapters: state is the best of On, NotReady and Unavailable; scanning starts
 * on every sub-adapter and succeeds if any did; device creation and signal lookup stop at the
 * first non-null result, so list order sets priority. Disposal disposes and drops every
 * sub-adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Simulator;
using Sydenor.Backend.Device.WahooFtnp;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.Zeroconf;
using Sydenor.Backend.User;
using Sydenor.Backend.Logging;
using Sydenor.Backend.NetworkChecking;
using PeldaRia.Configurations;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.FeatureFlags;

namespace Sydenor.Backend.Device
{
    /// <summary>
    ///     Главный адаптер устройств.
    ///     Агрегирует адаптеры
    ///     и делегирует им запросы
    /// </summary>
    [UsedImplicitly]
    public sealed class MainDeviceAdapter : IDeviceAdapter
    {
        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        /// <summary>
        /// True only when debug logging is on for this logger and the app config switch is also
        /// set; CreateDevice passes it to its error logging.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && Settings.AppConfig.Devices.DebugAnyDeviceAdapter;
        
        private readonly IPlatformProvider platformProvider;
        private readonly IRetryPolicyFactory retryPolicyFactory;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly INetworkCheckingManager networkCheckingManager;
        private readonly ICommandTransformerFactory commandTransformerFactory;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IDeviceInfoTelemetryReporter deviceInfoTelemetry;

        /// <summary>
        /// Not readonly because Dispose sets it to null; it is handed to each sub-adapter when that
        /// sub-adapter is built.
        /// </summary>
        private IDeviceEnvironment settings;
        /// <summary>
        /// Filled in constructor order (ANT, BLE, Wi-Fi, simulator), minus any that were switched
        /// off, unsupported or failed to build. This order decides which sub-adapter wins in
        /// CreateDevice and SignalStrength.
        /// </summary>
        private readonly List<IDeviceAdapter> subAdapters = new List<IDeviceAdapter>();

        /// <inheritdoc cref="IDeviceAdapter.State"/>
        public DeviceAdapterState State
        {
            get
            {
                if (IsDisposed)
                {
                    return DeviceAdapterState.Disposed;
                }

                // A single On sub-adapter makes the whole adapter On, even if others are NotReady.
                // With an empty list both checks fail and the result is Unavailable.
                if (subAdapters.Any(a => a.State == DeviceAdapterState.On))
                {
                    return DeviceAdapterState.On;
                }

                if (subAdapters.Any(a => a.State == DeviceAdapterState.NotReady))
                {
                    return DeviceAdapterState.NotReady;
                }

                return DeviceAdapterState.Unavailable;
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.IsScanning"/>
        public bool IsScanning => subAdapters.Any(adapter => !adapter.IsDisposed && adapter.IsScanning);

        /// <inheritdoc cref="IDeviceAdapter.Interfaces"/>
        public IEnumerable<ConnectionInterface> Interfaces => subAdapters
            .Where(s => s.State == DeviceAdapterState.On)
            .SelectMany(s => s.Interfaces)
            .Distinct();

        /// <inheritdoc cref="IDeviceAdapter.IsDisposed"/>
        public bool IsDisposed { get; private set; }

        public MainDeviceAdapter(
            IDeviceEnvironment settings,
            IPlatformProvider platformProvider,
            INetServiceBrowserFactory netServiceBrowserFactory,
            IRetryPolicyFactory retryPolicyFactory,
            IUserSettingsManager userSettingsManager,
            INetworkCheckingManager networkCheckingManager,
            ICommandTransformerFactory commandTransformerFactory,
            IBuildConfig config = null,
            IFeatureFlagManager featureFlagManager = null,
            IDeviceInfoTelemetryReporter deviceInfoTelemetry = null)
        {
            Log.Info("Device main manager starting");
            
            // The six required dependencies are checked before any sub-adapter is built, so a
            // missing one stops construction with ArgumentNullException and no transport is
            // started.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.platformProvider = platformProvider ?? throw new ArgumentNullException(nameof(platformProvider));
            this.retryPolicyFactory = retryPolicyFactory ?? throw new ArgumentNullException(nameof(retryPolicyFactory));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.networkCheckingManager = networkCheckingManager ?? throw new ArgumentNullException(nameof(networkCheckingManager));
            this.commandTransformerFactory = commandTransformerFactory ?? throw new ArgumentNullException(nameof(commandTransformerFactory));

            // feature flag manager not required, we may not want to control some features via flags
            this.featureFlagManager = featureFlagManager;
            
            // device info logging not required, will not be logged if left a null
            this.deviceInfoTelemetry = deviceInfoTelemetry;
            
            // Call order fixes list order and so lookup priority. Each Create method catches
            // exceptions from its sub-adapter's constructor, so one failing transport does not
            // stop the others.
            CreateAntAdapter();
            CreateBleAdapter();
            CreateWtnpAdapter(netServiceBrowserFactory);
            CreateSimulatorAdapter();
            
            Log.Info("Device main manager started");
        }

        /// <summary>
        /// Skipped when ANT is switched off in app config or when AntPlusSupported is false.
        /// </summary>
        private void CreateAntAdapter()
        {
            if (Settings.AppConfig.Devices.DisableAntAdapter)
            {
                return;
            }
            
            if (!AntDeviceAdapterFactory.AntPlusSupported)
            {
                return;
            }
            
            try
            {
                subAdapters.Add(new AntDeviceAdapter(settings, commandTransformerFactory, deviceInfoTelemetry));
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to init {Adapter}: {Message}", nameof(AntDeviceAdapter), e.Message);
            }
        }
        
        /// <summary>
        /// Gated only by the config switch. The feature flag manager passed on here may be null.
        /// </summary>
        private void CreateBleAdapter()
        {
            if (Settings.AppConfig.Devices.DisableBleAdapter)
            {
                return;
            }
            
            try
            {
                subAdapters.Add(new BleDeviceAdapter(settings, commandTransformerFactory, featureFlagManager, deviceInfoTelemetry));
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to init {Adapter}: {Message}", nameof(BleDeviceAdapter), e.Message);
            }
        }
        
        /// <summary>
        /// Has no config switch, so a simulator sub-adapter is always attempted.
        /// </summary>
        private void CreateSimulatorAdapter()
        {
            try
            {
                subAdapters.Add(new SimulatorDeviceAdapter(settings, commandTransformerFactory));
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to init {Adapter}: {Message}", nameof(SimulatorDeviceAdapter), e.Message);
            }
        }
        
        private void CreateWtnpAdapter(INetServiceBrowserFactory netServiceBrowserFactory)
        {
            try
            {
                // The Wi-Fi sub-adapter is built even when the user has it turned off, so
                // EnableWifiInterface can switch it on later.
                var adapter = new WahooFtnpDeviceAdapter(
                    netServiceBrowserFactory,
                    platformProvider,
                    networkCheckingManager,
                    settings,
                    Clock.ClockInstance,
                    retryPolicyFactory,
                    commandTransformerFactory,
                    deviceInfoTelemetry: deviceInfoTelemetry);
                
                // Enable or Disable runs before the Add. If reading local settings or toggling the
                // adapter throws, the adapter is not added to the list.
                if (userSettingsManager.GetLocalSettings().WifiSensorEnabled)
                {
                    adapter.Enable();
                }
                else
                {
                    adapter.Disable();
                }
                
                subAdapters.Add(adapter);
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to init {Adapter}: {Message}", nameof(WahooFtnpDeviceAdapter), e.Message);
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.GetAdapters"/>
        public IEnumerable<IDeviceAdapter> GetAdapters(Func<IDeviceAdapter, bool> filter)
        {
            // Returns a lazy query over the live list, so the filter runs only on enumeration.
            // Disposed sub-adapters are included. After Dispose the list is empty, so nothing is
            // returned.
            return subAdapters.Where(filter);
        }

        /// <inheritdoc cref="IDeviceAdapter.Reset"/>
        public void Reset()
        {
            CheckDisposed();
            // Sub-adapters that already report IsDisposed are skipped rather than called.
            foreach (var subAdapter in subAdapters.Where(adapter => !adapter.IsDisposed))
            {
                subAdapter.Reset();
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.SignalStrength"/>
        public SignalStrength SignalStrength(string deviceAddress)
        {
            CheckDisposed();
            // The first non-null strength in list order is returned. Here every sub-adapter is
            // asked, including disposed ones. The result is null when none knows the address.
            foreach (var subAdapter in subAdapters)
            {
                var signalStrength = subAdapter.SignalStrength(deviceAddress);
                if (signalStrength != null)
                {
                    return signalStrength;
                }
            }

            return null;
        }

        /// <inheritdoc cref="IDeviceAdapter.GetState"/>
        public DeviceAdapterState GetState(ConnectionInterface connectionInterface)
        {
            if (IsDisposed)
            {
                return DeviceAdapterState.Disposed;
            }
            // Only sub-adapters that list the interface are considered, whatever their own state.
            // If none lists it, the array is empty and Unavailable is returned.
            var manager = subAdapters
                .Where(m => m.Interfaces.Contains(connectionInterface))
                .ToArray();

            // Проверяем, есть ли хоть один адаптер с активным состоянием
            if (manager.Any(adapter => adapter.State == DeviceAdapterState.On))
            {
                return DeviceAdapterState.On;
            }

            // Проверяем, есть ли хоть один адаптер с состоянием NotReady
            if (manager.Any(adapter => adapter.State == DeviceAdapterState.NotReady))
            {
                return DeviceAdapterState.NotReady;
            }
            
            // Если все адаптеры недоступны, возвращаем Unavailable
            return DeviceAdapterState.Unavailable;
        }

        /// <inheritdoc cref="IDeviceAdapter.StartScan"/>
        public bool StartScan()
        {
            CheckDisposed();
            var result = false;
            foreach (var subAdapter in subAdapters.Where(adapter => !adapter.IsDisposed))
            {
                // The non-short-circuit |= makes every sub-adapter start scanning even after one
                // has returned true. For example, ANT false, BLE true and simulator false give
                // true.
                result |= subAdapter.StartScan();
            }

            return result;
        }

        /// <inheritdoc cref="IDeviceAdapter.StopScan"/>
        public void StopScan()
        {
            CheckDisposed();
            foreach (var subAdapter in subAdapters.Where(adapter => !adapter.IsDisposed))
            {
                subAdapter.StopScan();
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.IsDeviceCreated"/>
        public bool IsDeviceCreated(DeviceInfo deviceInfo)
        {
            // This method does not check disposal. After Dispose the list is empty, so it returns
            // false.
            return subAdapters.Any(adapter => adapter.IsDeviceCreated(deviceInfo));
        }

        /// <inheritdoc cref="IDeviceAdapter.CreateDevice"/>
        public BaseDevice CreateDevice(DeviceInfo deviceInfo)
        {
            CheckDisposed();

            if (deviceInfo == null)
            {
                throw new ArgumentNullException(nameof(deviceInfo));
            }

            // The guard avoids building the debug string when Info logging is off.
            if (Log.IsInfoEnabled)
            {
                Log.Info("Creating device: {Device}", deviceInfo.DebugString());
            }
            
            // The first sub-adapter that returns a non-null device claims it, and later ones are
            // not asked. A sub-adapter that throws is logged and the next one is tried. The result
            // is null when none claims the device.
            foreach (var adapter in subAdapters)
            {
                if (adapter.IsDisposed)
                {
                    continue;
                }

                try
                {
                    var device = adapter.CreateDevice(deviceInfo);
                    if (device != null)
                    {
                        return device;
                    }
                }
                catch (Exception e)
                {
                    // The message is built lazily by the lambda. The Debug flag is passed so the
                    // logging helper can choose how often to report this failure.
                    Log.ErrorOncePerAppOrDebug(e, Debug, () => $"Unable to create device {deviceInfo} on {adapter.GetType()}", nameof(CreateDevice), adapter.GetType(), deviceInfo);
                }
            }

            return null;
        }

        /// <inheritdoc cref="IDeviceAdapter.DisableWifiInterface"/>
        public BaseDevice[] DisableWifiInterface()
        {
            // Looks up the first sub-adapter that is a WahooFtnpDeviceAdapter. The Wi-Fi adapter
            // may be absent if its constructor failed or after Dispose.
            var wahooAdapter = subAdapters.FirstOrDefault(s => s is WahooFtnpDeviceAdapter) as WahooFtnpDeviceAdapter;
            
            if (wahooAdapter == null)
            {
                return Array.Empty<BaseDevice>();
            }

            // Disable is called only while the adapter is On, and its device array is returned. In
            // every other case an empty array is returned, never null.
            if (wahooAdapter.State == DeviceAdapterState.On)
            {
                return wahooAdapter.Disable();
            }

            return Array.Empty<BaseDevice>();
        }
        
        /// <inheritdoc cref="IDeviceAdapter.EnableWifiInterface"/>
        public void EnableWifiInterface()
        {
            var wahooAdapter = subAdapters.FirstOrDefault(s => s is WahooFtnpDeviceAdapter) as WahooFtnpDeviceAdapter;
            if (wahooAdapter == null)
            {
                Log.Warn("Unable to turn on WTNP interface, because it is not created");
                return;
            }
        
            // Enable is called only from Unavailable. An adapter that is On, NotReady or Disposed
            // is left as it is.
            if (wahooAdapter.State == DeviceAdapterState.Unavailable)
            {
                wahooAdapter.Enable();
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.ReleaseDevice"/>
        public bool ReleaseDevice(BaseDevice device)
        {
            CheckDisposed();
            
            if (Log.IsInfoEnabled)
            {
                Log.Info("Releasing device: {Device}", device.DeviceInfo.DebugString());    
            }

            // Any stops at the first sub-adapter that returns true, so later ones are not asked.
            // The result is false if none releases the device.
            return subAdapters
                .Where(adapter => !adapter.IsDisposed)
                .Any(adapter => adapter.ReleaseDevice(device));
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDevices"/>
        public IEnumerable<BaseDevice> GetDevices()
        {
            CheckDisposed();
            // A fresh list is built on each call from the devices of every non-disposed
            // sub-adapter, in list order.
            var result = new List<BaseDevice>();
            foreach (var subAdapter in subAdapters.Where(adapter => !adapter.IsDisposed))
            {
                result.AddRange(subAdapter.GetDevices());
            }

            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            // After explicit disposal the finalizer has no work left, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Makes disposal idempotent: a second call, or the finalizer after Dispose, does
            // nothing.
            if (IsDisposed)
            {
                return;
            }

            // Sub-adapters are touched only on explicit disposal. From the finalizer (disposing
            // false) they may already be finalized, so only the flag is set.
            if (disposing)
            {
                subAdapters.ForEach(s => s.Dispose());
                // Clearing the list makes GetAdapters, IsDeviceCreated and the Wi-Fi methods see
                // no sub-adapters afterwards.
                subAdapters.Clear();
                settings = null;
                Log.Debug("Device main manager disposed");
            }

            IsDisposed = true;
        }

        ~MainDeviceAdapter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Guards Reset, SignalStrength, StartScan, StopScan, CreateDevice, ReleaseDevice and
        /// GetDevices. The other members answer after disposal without throwing.
        /// </summary>
        private void CheckDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(nameof(MainDeviceAdapter));
            }
        }
    }
}
