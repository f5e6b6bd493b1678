/*
 * Base for per-transport device adapters. It tracks an adapter state and runs scans through the
 * subclass hooks StartScanInternal and StopScanInternal. It keeps discovered device info and
 * created devices keyed by address, and publishes state and discovery messages on the event
 * aggregator. A StartScan made while the adapter is not On is remembered and replayed when the
 * State setter later moves to On, and leaving On ends a running scan. Disposal sets State to
 * Disposed, after which operations calling CheckDisposed throw. Incoming connection-status and
 * device-info messages are filtered to this adapter's interface and passed to optional telemetry
 * and OnDeviceInfoChanged.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Messages;

using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device
{
    public abstract class DeviceAdapter : EventAggregatorSubscriber, IDeviceAdapter, IDisposable,
        IHandle<DeviceConnectionStatusChangedMessage>, IHandle<DeviceInfoChangedMessage>
    {

        private DeviceAdapterState state;
        /// <summary>
        /// Pending scan request: set by StartScan even when it returns false, cleared by StopScan,
        /// and checked when State becomes On.
        /// </summary>
        private bool startScanFlag;
        private readonly IDeviceInfoTelemetryReporter deviceInfoTelemetry;

        // devices discovered by adapter
        protected readonly Dictionary<string, DeviceInfo> DiscoveredDevicesInternal = new Dictionary<string, DeviceInfo>();

        // devices created by adapter
        protected Dictionary<string, BaseDevice> DevicesInternal = new Dictionary<string, BaseDevice>();

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Debug logging needs both the logger's debug level and the app-config switch.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && Settings.AppConfig.Devices.DebugAnyDeviceAdapter ;

        protected IDeviceEnvironment EnvironmentSettings { get; }
        protected ICommandTransformerFactory CommandTransformerFactory { get; }

        protected abstract ConnectionInterface Interface { get; }


        protected DeviceAdapter(IDeviceEnvironment settings,
            ICommandTransformerFactory commandTransformerFactory, Caliburn.Micro.IEventAggregator messenger = null, IDeviceInfoTelemetryReporter deviceInfoTelemetry = null) : base(messenger, true)
        {
            this.EnvironmentSettings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.CommandTransformerFactory = commandTransformerFactory ?? throw new ArgumentNullException(nameof(commandTransformerFactory));
            this.deviceInfoTelemetry = deviceInfoTelemetry;
        }

        #region Implementation of IDeviceAdapter
        /// <summary>
        /// Always a one-element sequence holding this adapter's own interface.
        /// </summary>
        public IEnumerable<ConnectionInterface> Interfaces => new[] { Interface };
        public DeviceAdapterState State {
            get { return state; }
            protected set {
                // An unchanged value returns early, so no duplicate state message is published and
                // the scan logic below does not rerun.
                if (state == value) return;
                state = value;
                messenger?.PublishOnCurrentThread(new DeviceAdapterStateChangedMessage(Interface, state));
                // Entering On restarts a scan requested earlier. Any other state, Disposed
                // included, ends a running scan.
                if (State == DeviceAdapterState.On)
                {
                    if (startScanFlag) {
                        StartScan();
                    }
                }
                else if (IsScanning)
                {
                    // IsScanning is cleared before StopScanInternal is called, the same order
                    // StopScan uses.
                    IsScanning = false;
                    StopScanInternal();
                }
            }
        }
        /// <summary>
        /// Returns whether the transport actually began scanning; StartScan stores that result in
        /// IsScanning.
        /// </summary>
        protected abstract bool StartScanInternal();
        protected abstract void StopScanInternal();

        public bool IsScanning { get; private set; }

        #region IDisposed

        /// <summary>
        /// Disposal is represented only through State, with no separate flag.
        /// </summary>
        public virtual bool IsDisposed {
            get { return State == DeviceAdapterState.Disposed; }
        }
        #endregion


        /// <summary>
        /// Stops scanning, which also cancels a pending scan request. It then forgets discovered
        /// devices and releases each created device before emptying the map. Devices are released
        /// here but not disposed.
        /// </summary>
        public virtual void Reset()
        {
            CheckDisposed();
            if (Debug) {
                Log.Debug("{Name} resetting!", nameof(DeviceAdapter));
            }
            StopScan();
            DiscoveredDevicesInternal.Clear();
            foreach (BaseDevice d in DevicesInternal.Values)
            {
                d.Release();
            }
            DevicesInternal.Clear();
            if (Debug)
            {
                Log.Debug("{Name} reset!", nameof(DeviceAdapter));
            }
        }

        /// <summary>
        /// Reports Unavailable for any interface other than this adapter's own.
        /// </summary>
        public DeviceAdapterState GetState(ConnectionInterface connectionInterface)
        {
            if (!connectionInterface.Equals(Interface)) return DeviceAdapterState.Unavailable;
            return State;
        }

        public abstract BaseDevice CreateDevice(DeviceInfo deviceInfo);

        public abstract SignalStrength SignalStrength(string deviceAddress);

        

        /// <summary>
        /// Returns false when the adapter is not On, but the request stays in startScanFlag and the
        /// State setter retries it. A call while already scanning throws. On start, the discovered
        /// list is cleared and every already created device is re-announced as discovered.
        /// </summary>
        public bool StartScan()
        {
            CheckDisposed();
            startScanFlag = true;
            if (State != DeviceAdapterState.On) {
                if (Debug) {
                    Log.Debug("Adapter {Name} is not ready! Current state {State}", nameof(DeviceAdapter), State);
                }
                return false;
            }
            if (IsScanning) {
                if (Debug) {
                    Log.Debug("Scan {Name} in progress!", nameof(DeviceAdapter));
                }
                throw new InvalidOperationException(
                    "For now we do not support starting scan multiple times");
            }
            if (Debug) {
                Log.Debug("Scan {Name} starting!", nameof(DeviceAdapter));
            }
            DiscoveredDevicesInternal.Clear();
            foreach (BaseDevice d in DevicesInternal.Values)
            {
                if (Debug)
                {
                    Log.Debug("{Name} Adding already connected device: [{Device}]", nameof(DeviceAdapter), DeviceLogFormatter.ToLogObject(d.DeviceInfo));
                }
                PublishDiscoveredDeviceMessage(d.DeviceInfo);
            }

            // IsScanning stays false if the transport refuses to start.
            IsScanning = StartScanInternal();
            return IsScanning;
        }

        /// <summary>
        /// The pending request is cleared even when no scan is running, so a later switch to On
        /// will not start one.
        /// </summary>
        public void StopScan()
        {
            CheckDisposed();
            startScanFlag = false;
            if (!IsScanning) return;

            if (Debug)
            {
                Log.Debug("Scan {Name} stopping!", nameof(DeviceAdapter));
            }

            IsScanning = false;
            StopScanInternal();
        }

        protected void PublishDiscoveredDeviceMessage(DeviceInfo info)
        {
            messenger?.PublishOnCurrentThread(new DeviceDiscoveredMessage(info));
        }


        public bool IsDeviceCreated(DeviceInfo deviceInfo)
        {
            return DevicesInternal.ContainsKey(deviceInfo.Address);
        }

        /// <summary>
        /// Returns false for a device whose address this adapter did not create. Failures in
        /// Release and Dispose are logged and swallowed, so the entry is still removed from the
        /// map.
        /// </summary>
        public virtual bool ReleaseDevice(BaseDevice device)
        {
            CheckDisposed();
            if (!DevicesInternal.ContainsKey(device.Address)) {
                return false;
            }

            try {
                device.Release();
            }
            catch (Exception e) {
                Log.Warn(e, "Exception releasing device");
            }
            try {
                (device as IDisposable)?.Dispose();
            }
            catch (Exception e) {
                Log.Warn(e, "Exception disposing device");
            }
            return DevicesInternal.Remove(device.Address);
        }
        /// <summary>
        /// Returns the dictionary's live value collection, not a copy.
        /// </summary>
        public IEnumerable<BaseDevice> GetDevices() => DevicesInternal.Values;

        #endregion

        #region Implementation of IHandle

        void IHandle<DeviceConnectionStatusChangedMessage>.Handle(DeviceConnectionStatusChangedMessage message)
        {
            // Connection status is only forwarded to telemetry, so without a reporter the message
            // is ignored.
            if(deviceInfoTelemetry == null) return;

            var device = message.Device;

            if (device.DeviceInfo.Interface == Interface)
            {
                deviceInfoTelemetry.ConnectionStatusChanged(device.DeviceInfo, device.ConnectionStatus);
            }
        }

        void IHandle<DeviceInfoChangedMessage>.Handle(DeviceInfoChangedMessage message)
        {
            var deviceInfo = message.DeviceInfo;
            // Device info from other interfaces is ignored; subclasses see only their own through
            // OnDeviceInfoChanged.
            if (deviceInfo.Interface != Interface) return;

            OnDeviceInfoChanged(deviceInfo);
            deviceInfoTelemetry?.DeviceInfoChanged(deviceInfo);
        }

        protected virtual void OnDeviceInfoChanged(DeviceInfo deviceInfo)
        {
        }

        #endregion
        /// <summary>
        /// Assigning Disposed goes through the State setter, which publishes the state message and
        /// stops a running scan.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            if (State != DeviceAdapterState.Disposed) {
                State = DeviceAdapterState.Disposed;
            }
        }

        /// <summary>
        /// Virtual, so subclasses may change what counts as disposed.
        /// </summary>
        protected virtual void CheckDisposed()
        {
            if (State == DeviceAdapterState.Disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
