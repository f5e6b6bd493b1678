/*
 * Wraps the platform BLE hardware interface behind the generic DeviceAdapter. The constructor gets
 * the interface from BleDeviceAdapterFactory, subscribes to its Bluetooth state events and copies
 * each state into State. Scanning runs only in the On state. Each advertisement is merged in
 * ScanDevicesCache, and the cached DeviceInfo is stored in DiscoveredDevicesInternal; it is
 * published only when it has a name and the peripheral is connectible. CreateDevice builds one
 * BleDevice per address. SignalStrength uses a created device first and the scan cache second.
 * Disposal unregisters the state handler before the hardware interface is disposed.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Ble.Bkool;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.Cycplus;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble
{
    // Bluetooth Low Energy (Core Specification 4.0)
    public class BleDeviceAdapter : DeviceAdapter
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private readonly IBleHwInterface hwInterface;
        private readonly IFeatureFlagManager featureFlagManager;
        /// <summary>
        /// Shared by scanning, CreateDevice and OnDeviceInfoChanged, and also read by
        /// SignalStrength for peripherals that have no device object yet.
        /// </summary>
        private readonly ScanDevicesCache scanDevicesCache = new ScanDevicesCache();

        /// <summary>
        /// Re-read on every access, unlike the static readonly flag in BleDeviceInfoHelper; debug
        /// output needs both the logger level and the config switch.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleAdapter; 

        /// <summary>
        /// The adapter counts as disposed only when the base is disposed and the hardware interface
        /// is either absent or disposed too.
        /// </summary>
        public override bool IsDisposed => base.IsDisposed && (hwInterface == null || hwInterface.IsDisposed);

        public BleDeviceAdapter(IDeviceEnvironment settings, ICommandTransformerFactory commandTransformerFactory,
            IFeatureFlagManager featureFlagManager = null, IDeviceInfoTelemetryReporter deviceInfoTelemetry = null)
            : base(settings, commandTransformerFactory, deviceInfoTelemetry: deviceInfoTelemetry)
        {
            this.featureFlagManager = featureFlagManager;

            // The null case is handled just below: the adapter is marked Unavailable and no state
            // handler is registered.
            hwInterface = BleDeviceAdapterFactory.CreatePlatformHwInterface();

            if (hwInterface == null)
            {
                State = DeviceAdapterState.Unavailable;
                return;
            }

            // Subscribing before reading the initial state means a state change between the two
            // steps is not lost.
            RegisterEvent(OnHwInterfaceBluetoothStateChanged);

            State = StateFromNativeState(hwInterface.BleState);
        }

        protected override ConnectionInterface Interface => ConnectionInterface.BLE;

        protected override bool StartScanInternal()
        {
            // NotReady, Unavailable and Unknown all report a failed start, so the base can tell
            // that no scan is running.
            if (State != DeviceAdapterState.On)
            {
                return false;
            }

            if (hwInterface == null)
            {
                return false;
            }
            try
            {
                // No service filter is passed, and each advertisement is handed to
                // PeripheralDiscoveredAction.
                hwInterface.ScanForPeripheralsWithServices(null, PeripheralDiscoveredAction);
            }
            catch (UnauthorizedAccessException e)
            {
                // A scan that is refused for lack of permission is reported as a failed start, not
                // thrown to the caller.
                return false;
            }

            return true;
        }

        protected override void StopScanInternal()
        {
            // Null-conditional because the adapter can exist without a hardware interface.
            hwInterface?.StopScan();
        }

        public override BaseDevice CreateDevice(DeviceInfo deviceInfo)
        {
            CheckDisposed();

            if (deviceInfo == null)
            {
                throw new ArgumentNullException(nameof(deviceInfo));
            }

            if (hwInterface == null)
            {
                return null;
            }

            // A DeviceInfo for another ConnectionInterface gets null, not an exception.
            if (deviceInfo.Interface != Interface)
            {
                return null;
            }

            // Asking again for the same device returns the instance already stored under its
            // address, so no second BleDevice is built.
            if (IsDeviceCreated(deviceInfo))
            {
                if (Debug)
                {
                    Log.Debug("Device [{Device}] already exists!", deviceInfo.ToLogObject());
                }

                return DevicesInternal[deviceInfo.Address];
            }
            var commandTransformer = CommandTransformerFactory.GetTransformer(deviceInfo);
            var bleDevice = new BleDevice(deviceInfo, EnvironmentSettings, hwInterface, commandTransformer, messenger,
                featureFlagManager);

            // The created device's info is also written to the scan cache, the same store that
            // scanning and OnDeviceInfoChanged update.
            scanDevicesCache.Update(deviceInfo);

            // Copy-on-write: a new dictionary with the old entries plus this device replaces
            // DevicesInternal, so anyone still enumerating the previous dictionary never sees it
            // change.
            DevicesInternal = new Dictionary<string, BaseDevice>(DevicesInternal)
            {
                {bleDevice.Address, bleDevice}
            };

            if (Debug)
            {
                Log.Debug("Device [{Device}] created!", deviceInfo.ToLogObject());
            }
            return bleDevice;
        }

        public override bool ReleaseDevice(BaseDevice device)
        {
            CheckDisposed();

            // Only BleDevice instances reach the base release; anything else returns false at
            // once.
            if (!(device is BleDevice bleDevice))
            {
                return false;
            }

            return base.ReleaseDevice(bleDevice);
        }

        private void OnHwInterfaceBluetoothStateChanged(IBleHwInterface sender, BleState state) =>
            State = StateFromNativeState(state);

        protected override void DoDisposeManaged()
        {
            Reset();

            // The handler was registered only when hwInterface was non-null, so removal is guarded
            // the same way.
            if (hwInterface != null)
            {
                UnRegisterEvent(OnHwInterfaceBluetoothStateChanged);
            }

            base.DoDisposeManaged();
        }

        protected override void DoDisposeUnmanaged()
        {
            base.DoDisposeUnmanaged();
            // The base cleans up its unmanaged state before the hardware interface itself is
            // disposed.
            hwInterface?.Dispose();
        }

        protected override void CheckDisposed()
        {
            base.CheckDisposed();

            // A hardware interface disposed elsewhere also makes this adapter unusable, even when
            // the adapter itself is not disposed.
            if (hwInterface != null && hwInterface.IsDisposed)
            {
                throw new ObjectDisposedException(nameof(hwInterface));
            }
        }

        public override SignalStrength? SignalStrength(string deviceAddress)
        {
            CheckDisposed();
            // A created device's own value wins. Otherwise the scan cache entry supplies it, and
            // an address unknown to both gives null.
            var device = DevicesInternal.GetValueOrDefault(deviceAddress);
            if (device != null)
            {
                return device.SignalStrength;
            }

            return scanDevicesCache.Get(deviceAddress)?.SignalStrength;
        }

        protected override void OnDeviceInfoChanged(DeviceInfo deviceInfo)
        {
            // Copies DeviceInfo changes reported by the base into the scan cache so the cached
            // info keeps up with them.
            scanDevicesCache.Update(deviceInfo);
        }

        /// <summary>
        /// These pass-through subscriptions use hwInterface directly, so they need an adapter that
        /// was built with a hardware interface.
        /// </summary>
        public void RegisterEvent(BluetoothStateChangedCallback bluetoothStateChangedCallback) =>
            hwInterface.BluetoothStateChangedEvent += bluetoothStateChangedCallback;

        public void UnRegisterEvent(BluetoothStateChangedCallback bluetoothStateChangedCallback) =>
            hwInterface.BluetoothStateChangedEvent -= bluetoothStateChangedCallback;

        [UsedImplicitly]
        public void RegisterEvent(CharacteristicReadCallback characteristicReadCallback) =>
            hwInterface.CharacteristicReadEvent += characteristicReadCallback;

        [UsedImplicitly]
        public void UnRegisterEvent(CharacteristicReadCallback characteristicReadCallback) =>
            hwInterface.CharacteristicReadEvent -= characteristicReadCallback;

        [UsedImplicitly]
        public void RegisterEvent(CharacteristicWroteCallback characteristicWroteCallback) =>
            hwInterface.CharacteristicWroteEvent += characteristicWroteCallback;

        [UsedImplicitly]
        public void UnRegisterEvent(CharacteristicWroteCallback characteristicWroteCallback) =>
            hwInterface.CharacteristicWroteEvent -= characteristicWroteCallback;

        private void PeripheralDiscoveredAction(IBleHwInterface source, BleAdvertisementInfo advInfo)
        {
            var peripheralInfo = advInfo.Peripheral;

            // The cache is keyed by address, so advertisements without one are dropped.
            if (peripheralInfo.Address == null)
            {
                return;
            }

            // The cache merges this advertisement and returns its own version, and that version
            // decides whether the device is published below.
            advInfo = scanDevicesCache.Update(advInfo);
            
            var info = scanDevicesCache.GetInfo(peripheralInfo.Address);

            // Every addressed peripheral is recorded as discovered, whether or not it is published
            // below.
            DiscoveredDevicesInternal[peripheralInfo.Address] = info;

            TryPublishDiscoveredDeviceMessage(info, advInfo);
        }

        private void TryPublishDiscoveredDeviceMessage(DeviceInfo info, BleAdvertisementInfo advInfo)
        {
            // Example: a connectible peripheral with an empty cached name is stored but not
            // announced until an update gives it a name.
            if (!string.IsNullOrEmpty(info.Name) && advInfo.Connectible)
            {
                PublishDiscoveredDeviceMessage(info);
            }
        }

        private static DeviceAdapterState StateFromNativeState(BleState nativeState)
        {
            // Off, Unauthorize and Reseting all become NotReady, which StartScanInternal refuses;
            // native values not listed become Unknown.
            switch (nativeState)
            {
                case BleState.On:
                    return DeviceAdapterState.On;
                case BleState.Unavailable:
                    return DeviceAdapterState.Unavailable;
                case BleState.Off:
                case BleState.Unauthorize:
                case BleState.Reseting:
                    return DeviceAdapterState.NotReady;
                default:
                    return DeviceAdapterState.Unknown;
            }
        }
    }
}
