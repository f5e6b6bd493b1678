/*
 * Connects an ANT hardware interface to the generic DeviceAdapter. It gets the platform interface
 * once at construction and copies that interface's native state into State. A scan goes from
 * StartScanInternal to ChannelDiscoveredCallback, which updates scanDevicesCache, records the
 * device in DiscoveredDevicesInternal and publishes it once it has a name. CreateDevice builds
 * devices through AntDeviceFactory, and release and disposal go back through the base class.
 * Without a hardware interface, the adapter stays Unavailable, and scan, create and release return
 * false or null.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Ant.HwInterface.Win;
using Sydenor.Backend.Device.Ant.Scan;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant
{
    public class AntDeviceAdapter : DeviceAdapter
    {
        #region Logging
        /// <summary>
        /// True only when the logger has debug enabled and either the generic or the ANT-specific
        /// adapter debug flag is set; every Debug log below is gated on it.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        #endregion

        #region Fields
        private IAntHwInterface hwInterface;
        /// <summary>
        /// Scan callbacks read their DeviceInfo back from this cache, and CreateDevice and
        /// OnDeviceInfoChanged also write to it.
        /// </summary>
        private readonly ScanDevicesCache scanDevicesCache = new ScanDevicesCache();
        #endregion

        #region Constructors
        public AntDeviceAdapter(IDeviceEnvironment settings, ICommandTransformerFactory commandTransformerFactory,
            IDeviceInfoTelemetryReporter deviceInfoTelemetry = null) : base(settings, commandTransformerFactory, null, deviceInfoTelemetry)
        {
            hwInterface = AntDeviceAdapterFactory.CreatePlatformHwInterface();
            if (hwInterface == null)
            {
                // With no platform interface, later scan, create and release calls return early
                // because the field is null.
                State = DeviceAdapterState.Unavailable;
            }
            else
            {
                // State is set from the current native state before subscribing, so it is correct
                // even if no change event ever fires.
                State = StateFromNativeState(hwInterface.AntState);
                hwInterface.AntStateChangedEvent += HwInterfaceOnAntStateChangedEvent;
            }
        }
        #endregion

        #region Properties
        protected override ConnectionInterface Interface => ConnectionInterface.ANT;
        #endregion

        #region Methods

        #region DeviceAdapter
        protected override bool StartScanInternal()
        {
            if (hwInterface == null)
            {
                return false;
            }

            return hwInterface.StartScan(ChannelDiscoveredCallback);
        }

        protected override void OnDeviceInfoChanged(DeviceInfo deviceInfo)
        {
            scanDevicesCache.Update(deviceInfo);
        }

        private void ChannelDiscoveredCallback(IAntHwInterface source, AntChannelInfo advInfo)
        {
            if (Debug)
            {
                Log.Debug("Device discovered: {Channel}", advInfo);
            }

            // The channel id in string form is the device address; AntDeviceFactory parses it back
            // with AntChannelId.FromString.
            var deviceAddress = advInfo.ChannelId.ToString();
            scanDevicesCache.Update(advInfo);
            DeviceInfo info = scanDevicesCache.GetInfo(deviceAddress);
            DiscoveredDevicesInternal[deviceAddress] = info;
            TryPublishDiscoveredDeviceMessage(info);
        }

        private void TryPublishDiscoveredDeviceMessage(DeviceInfo info)
        {
            // Devices without a name are still stored in DiscoveredDevicesInternal but are not
            // published until a callback brings a name.
            if (!string.IsNullOrEmpty(info.Name))
            {
                PublishDiscoveredDeviceMessage(info);
            }
        }

        protected override void StopScanInternal()
        {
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

            // A DeviceInfo for another interface gets null rather than an exception.
            if (deviceInfo.Interface != Interface)
            {
                return null;
            }

            // A repeated request returns the existing instance instead of creating a second device
            // for the same address.
            if (IsDeviceCreated(deviceInfo))
            {
                if (Debug)
                {
                    Log.Debug("Device {Device} already exists!", deviceInfo.DebugString());
                }

                return DevicesInternal[deviceInfo.Address];
            }

            var commandTransformer = this.CommandTransformerFactory.GetTransformer(deviceInfo);
            var device = AntDeviceFactory.CreateDevice(deviceInfo, this.EnvironmentSettings, hwInterface, commandTransformer, messenger);
            scanDevicesCache.Update(deviceInfo);

            // The dictionary is replaced by a copy that holds the new entry, so anyone holding the
            // previous dictionary keeps an unchanged snapshot.
            DevicesInternal = new Dictionary<string, BaseDevice>(DevicesInternal) { [device.Address] = device };

            if (Debug)
            {
                Log.Debug("Device {Device} created!", deviceInfo.DebugString());
            }

            return device;
        }

        public override bool ReleaseDevice(BaseDevice device)
        {
            CheckDisposed();

            if (hwInterface == null)
            {
                return false;
            }

            // Only AntDevice instances are released here; anything else, null included, returns
            // false.
            if (!(device is AntDevice antDevice))
            {
                return false;
            }

            if (Debug)
            {
                Log.Debug("Disposing device {Device}!", antDevice.DeviceInfo?.DebugString());
            }

            return base.ReleaseDevice(antDevice);
        }

        protected override void DoDisposeManaged()
        {
            Reset();

            if (hwInterface != null)
            {
                hwInterface.AntStateChangedEvent -= HwInterfaceOnAntStateChangedEvent;
            }

            base.DoDisposeManaged();
        }

        protected override void DoDisposeUnmanaged()
        {
            base.DoDisposeUnmanaged();
            hwInterface?.Dispose();
        }

        protected override void CheckDisposed()
        {
            base.CheckDisposed();
            // Also throws when the hardware interface has been disposed, even if this adapter has
            // not.
            if (hwInterface != null && hwInterface.IsDisposed)
            {
                throw new ObjectDisposedException(nameof(hwInterface));
            }
        }

        /// <summary>
        /// Returns null for every address, so callers must handle a missing signal strength.
        /// </summary>
        public override SignalStrength SignalStrength(string deviceAddress)
        {
            return null;
        }
        #endregion
        #endregion

        #region Events

        private void HwInterfaceOnAntStateChangedEvent(IAntHwInterface sender, AntState state)
        {
            State = StateFromNativeState(state);
        }

        private static DeviceAdapterState StateFromNativeState(AntState nativeState)
        {
            switch (nativeState)
            {
                // Both ready states map to On; any native value not listed falls through to
                // Unknown.
                case AntState.ReadyNoChannelAvailable:
                case AntState.Ready:
                    return DeviceAdapterState.On;
                case AntState.NotReady:
                    return DeviceAdapterState.NotReady;
                case AntState.Unavailable:
                    return DeviceAdapterState.Unavailable;
                case AntState.Disposed:
                    return DeviceAdapterState.Disposed;
            }

            return DeviceAdapterState.Unknown;
        }
        #endregion
    }
}
