/*
 * Runs one automatic device-connection pass: it scans for a fixed window and fills the device
 * set's power, controllable, heart rate and cadence sources from what was discovered. Discovery
 * messages record each device's info by address and, while the scan is open, drive the power
 * source first; once power is set, the remaining types are attempted side by side, each with at
 * most one pending connection. Connection status messages move pending devices forward, and three
 * one-shot timers bound the scan, the power connection and the other connections. When the set is
 * complete, or the scan has ended with nothing pending, or the other-sources timer fires,
 * analytics are sent, the completion action runs and the controller disposes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.Autoscan
{
    /// <summary>
    /// Subscribes to three device message types; each handler returns at once when the controller
    /// is already disposed.
    /// </summary>
    public class AutoscanController : EventAggregatorSubscriber,
        IHandle<DeviceDiscoveredMessage>,
        IHandle<DeviceInfoChangedMessage>,
        IHandle<DeviceConnectionStatusChangedMessage>
    {
        #region fields
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion
        
        #region fields

        private readonly DeviceSetManager deviceSetManager;
        private readonly ISensorAnalyticsManager sensorAnalyticsManager;
        private readonly Action completedAction;

        /// <summary>
        /// Debug logging needs both the logger's debug level and the device-adapter debug setting.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugDeviceAdapter;

        /// <summary>
        /// Latest DeviceInfo per address from discovery and info-change messages; this is the
        /// candidate pool for every source type.
        /// </summary>
        private readonly Dictionary<String, DeviceInfo> scannedDevices = new Dictionary<string, DeviceInfo>();
        /// <summary>
        /// Per source type, the addresses already attempted, so each candidate is created at most
        /// once per type and a retry moves on to the next device.
        /// </summary>
        private readonly Dictionary<DeviceSourceType, HashSet<string>> triedDevices = new Dictionary<DeviceSourceType, HashSet<string>>();
        /// <summary>
        /// At most one pending, not yet connected device per source type; an empty map is part of
        /// the completion condition once the scan has ended.
        /// </summary>
        private readonly Dictionary<DeviceSourceType, BaseDevice> connectingDevices = new Dictionary<DeviceSourceType, BaseDevice>();

        /// <summary>
        /// Defaults, replaced only when the matching optional constructor argument is given.
        /// </summary>
        private readonly TimeSpan scanTimeout = TimeSpan.FromSeconds(15);
        private readonly TimeSpan deviceConnectTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Each timer field is set to null when its timer is disposed; the callbacks check their
        /// field for null so a late firing does nothing, and scanTimer being null also marks the
        /// scan window as over.
        /// </summary>
        private Timer scanTimer;
        private Timer powerTimer;
        private Timer otherTimer;
        
        /// <summary>
        /// Original SetMultipleSources value, put back on completion and again on dispose.
        /// </summary>
        private readonly bool setMultipleSourcesSavedState;
        
        #endregion
        
        #region constructor

        /// <summary>
        /// Starts scanning immediately. Example: passing only scan as 10 seconds gives a 10 second
        /// scan window and keeps the 30 second connect timeout.
        /// </summary>
        public AutoscanController(Action autoscanCompletedAction, AutoscanStartFromType from, TimeSpan? scan = null , TimeSpan? connection = null) : base(null, true)
        {
            completedAction = autoscanCompletedAction ?? throw new ArgumentNullException(nameof(autoscanCompletedAction));

            if (scan != null)
            {
                scanTimeout = scan.Value;
            }
            
            if (connection != null)
            {
                deviceConnectTimeout = connection.Value;
            }

            // Both dependencies come from the IoC container; a null result throws
            // ArgumentNullException.
            deviceSetManager = IoC.Get<DeviceSetManager>() ?? throw new ArgumentNullException(nameof(DeviceSetManager));
            sensorAnalyticsManager = IoC.Get<ISensorAnalyticsManager>() ?? throw new ArgumentNullException(nameof(ISensorAnalyticsManager));
            
            // Every source type gets an empty set up front, so triedDevices[type] never misses a
            // key later.
            foreach (var value in (DeviceSourceType[]) Enum.GetValues(typeof(DeviceSourceType)))
            {
                triedDevices.Add(value, new HashSet<string>());
            }

            setMultipleSourcesSavedState = deviceSetManager.SetMultipleSources;
            // Multiple sources stay switched off for the whole pass.
            deviceSetManager.SetMultipleSources = false;

            // Only logged; the pass still goes ahead.
            if (deviceSetManager.DeviceSet.HasAnyDevice())
            {
                Log.Error("Device set contains some connected devices, autoscan was executed - it should not");
            }
            
            // One-shot timer: an infinite period means the callback fires once, after scanTimeout.
            scanTimer = new Timer(new UITimerCallbackMonitor(OnScanTimeout), null, scanTimeout, Timeout.InfiniteTimeSpan);
            
            Progress = AutoscanProgress.Scan;
            deviceSetManager.DeviceAdapter.StartScan();
            
            sensorAnalyticsManager.ConnectionStarted();
        }
        
        #endregion
        
        #region implementation
        
        /// <summary>
        /// Timers are disposed first so their callbacks see null fields; restoring the saved flag
        /// here covers completion paths that bypass CheckDoneAndInvoke.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            DisposeTimers();
            CleanupBikeManger();
            connectingDevices.Clear();
            
            deviceSetManager.SetMultipleSources = setMultipleSourcesSavedState;
        }
        
        #endregion
        
        #region message handling
        
        /// <summary>
        /// Devices found after the scan window closes are still recorded but no longer start a
        /// connection.
        /// </summary>
        public void Handle(DeviceDiscoveredMessage message)
        {
            if (Disposed)
            {
                return;
            }
            
            var device = message.DeviceInfo;

            UpdateDeviceInfo(device);

            if (scanTimer == null)
            {
                return;
            }

            CheckAndSetPowerSource();
        }

        /// <summary>
        /// Only refreshes the stored info; never starts a connection attempt.
        /// </summary>
        public void Handle(DeviceInfoChangedMessage message)
        {
            if (Disposed)
            {
                return;
            }
            
            UpdateDeviceInfo(message.DeviceInfo);
        }
        
        public void Handle(DeviceConnectionStatusChangedMessage message)
        {
            if (Disposed)
            {
                return;
            }
            
            var device = message.Device;
            
            if (device == null)
            {
                return;
            }
            
            if (Debug)
            {
                Log.Debug("Connection status update {Address}: {ConnectionStatus}", device.Address, device.ConnectionStatus);
            }
            
            // Copied into a list so connectingDevices can be changed while looping; a device
            // pending for several types yields several pairs.
            var pairs = new List<KeyValuePair<DeviceSourceType, BaseDevice>>(connectingDevices.Where(pair => pair.Value.Address == device.Address));

            // A disconnect drops the device from every pending slot, tries the next candidate for
            // the current phase and then checks for completion.
            if (device.ConnectionStatus == DeviceConnectionStatus.Disconnected)
            {
                foreach (var pair in pairs)
                {
                    if (pair.Key == DeviceSourceType.CyclingPower)
                    {
                        DisposePowerTimer();
                    }
                    connectingDevices.Remove(pair.Key);
                }

                if (Progress == AutoscanProgress.ConnectPower)
                {
                    CheckAndSetPowerSource();
                }
                else
                {
                    CheckAndSetOtherSources();
                }
                CheckDoneAndInvoke();
                return;
            }

            // States that are neither Disconnected nor connected are ignored.
            if (!device.IsConnected)
            {
                return;
            }
            
            // A device pending as the power source is handled by the power path alone and is not
            // also passed to the other-source handling.
            if (connectingDevices.ContainsKey(DeviceSourceType.CyclingPower))
            {
                if (connectingDevices[DeviceSourceType.CyclingPower]?.Address == device.Address)
                {
                    OnPowerDeviceProcessed(device);
                    return;
                }
            }
            
            foreach (var pair in pairs)
            {
                OnOtherDeviceProcessed(pair.Key, pair.Value);
            }
        }
        
        #endregion
        
        #region properties
        
        public AutoscanProgress Progress { get; private set; }

        #endregion
        
        #region public functions

        /// <summary>
        /// Throws ObjectDisposedException if the controller, manager or adapter is already
        /// disposed; otherwise clears the sources, reports a user cancel to analytics and disposes
        /// without running the completion action.
        /// </summary>
        public void Cancel()
        {
            CheckDisposed();
            CancelInternal(true);
            Dispose();
        }
        
        #endregion
        
        #region stop and cleanup
        
        /// <summary>
        /// Clears the four sources this pass may have set, then sends the connection analytics with
        /// the cancel flag.
        /// </summary>
        private void CancelInternal(bool cancelledByUser = false)
        {
            deviceSetManager?.SetSource(DeviceSourceType.CyclingPower, null);
            deviceSetManager?.SetSource(DeviceSourceType.HeartRate, null);
            deviceSetManager?.SetSource(DeviceSourceType.CyclingCadence, null);
            deviceSetManager?.SetSource(DeviceSourceType.CyclingControllable, null);

            sensorAnalyticsManager.CreateAndSendAutoConnectionAsync(deviceSetManager?.DeviceSet, deviceSetManager?.DeviceAdapter?.Interfaces, cancelledByUser, GetZwiftProtocols())?.AsyncCall();
        }
        
        private void CheckDoneAndInvoke()
        {
            // && binds tighter than ||: done when the set is complete, or when the scan has ended
            // and no connection is pending.
            if (IsDeviceSetComplete() || scanTimer == null && connectingDevices.IsNullOrEmpty())
            {
                if (Debug)
                {
                    Log.Debug("Autoscan completed");
                }
                deviceSetManager.SetMultipleSources = setMultipleSourcesSavedState;
                InvokeDoneInternal();
            }
        }
        
        /// <summary>
        /// Returns early when already disposed and disposes at the end, so a second call after
        /// completion only logs a warning.
        /// </summary>
        private void InvokeDoneInternal()
        {
            if (Disposed)
            {
                Log.Warn("Autoscan completed should be invoked on already disposed controller");
                return;
            }

            sensorAnalyticsManager.CreateAndSendAutoConnectionAsync(deviceSetManager?.DeviceSet, deviceSetManager?.DeviceAdapter?.Interfaces, false, GetZwiftProtocols())?.AsyncCall();
                
            try
            {
                // Exceptions from the supplied action are logged and swallowed so Dispose still
                // runs.
                completedAction.Invoke();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Device autoscan completed action error");
            }
            
            Dispose();
        }
        
        #endregion
        
        #region autoscan

        private bool IsDeviceSetComplete()
        {
            return deviceSetManager.DeviceSet.IsDeviceSetComplete();
        }
        
        /// <summary>
        /// One entry per source device: protocol info for a BLE device with a Zwift service, null
        /// otherwise; ToList evaluates the sequence now rather than when it is later read.
        /// </summary>
        private IEnumerable<ZwiftProtocolInfo?> GetZwiftProtocols()
        {
            var devices = deviceSetManager?.DeviceSet?.SourceDevices;
            if (devices == null)
            {
                return Enumerable.Empty<ZwiftProtocolInfo?>();
            }

            return devices.Select(d => (d as BleDevice)?.GetService<ZwiftService>()).Select(s => s != null ? new ZwiftProtocolInfo(s.ServerProtocolVersion, s.ImplicitHandshake) : (ZwiftProtocolInfo?)null).ToList();
        }
        
        private void CheckAndSetPowerSource()
        {
            // Reached once the scan has ended: sources are cleared, analytics sent as not
            // cancelled by the user, completion runs only if its condition holds, and the
            // controller is disposed either way.
            if (scanTimer == null)
            {
                CancelInternal();
                CheckDoneAndInvoke();
                Dispose();
                return;
            }
            
            var device = deviceSetManager.GetDevice(DeviceSourceType.CyclingPower);
            // Power is already set, so move on to the other sources.
            if (device != null)
            {
                CheckAndSetOtherSources();
                return;
            }
            
            // Only one power candidate is attempted at a time.
            if (connectingDevices.ContainsKey(DeviceSourceType.CyclingPower))
            {
                return;
            }

            // Picks the untried, power-capable scanned device with the lowest interface priority
            // value.
            var infoDevice = GetDevicesByType(DeviceSourceType.CyclingPower).FirstOrDefault();

            if (infoDevice == null)
            {
                return;
            }

            Progress = AutoscanProgress.ConnectPower;
            
            // Marked tried before creation, so if creation fails the recursive call below picks
            // the next candidate, and it stops once none is left.
            triedDevices[DeviceSourceType.CyclingPower].Add(infoDevice.Address);

            var createdDevice = deviceSetManager.DeviceAdapter.CreateDevice(infoDevice);

            if (createdDevice == null)
            {
                CheckAndSetPowerSource();
                return;
            }
            
            // An already connected device is processed at once; otherwise it waits for a status
            // message or the power timer, which is armed for each candidate.
            if (createdDevice.IsConnected)
            {
                OnPowerDeviceProcessed(createdDevice);
            }
            else
            {
                connectingDevices[DeviceSourceType.CyclingPower] = createdDevice;
                
                powerTimer = new Timer(new UITimerCallbackMonitor(OnPowerDeviceConnectionTimeout), null, deviceConnectTimeout, Timeout.InfiniteTimeSpan);
            }
        }
        
        private void OnScanTimeout(object state)
        {
            if (scanTimer == null)
            {
                return;
            }
            
            if (Disposed)
            {
                Log.Warn("Autoscan scan timer callback invoked on already disposed controller");
                return;
            }

            if (Debug)
            {
                Log.Debug("Autoscan finished, timeout elapsed!");
            }

            deviceSetManager.DeviceAdapter.StopScan();
            
            DisposeScanTimer();
            
            CheckDoneAndInvoke();
        }

        private void OnPowerDeviceConnectionTimeout(object state)
        {
            if (powerTimer == null)
            {
                return;
            }
            
            if (Disposed)
            {
                Log.Warn("Autoscan power device connection timer callback invoked on already disposed controller");
                return;
            }
            
            if (Debug)
            {
                Log.Debug("{CyclingPower} device connection timeout", DeviceSourceType.CyclingPower);
            }

            // The pending device is read before it is removed so that it can still be released;
            // the next power candidate is then tried.
            var device = connectingDevices.ContainsKey(DeviceSourceType.CyclingPower) ? connectingDevices[DeviceSourceType.CyclingPower] : null;
            
            DisposePowerTimer();

            connectingDevices.Remove(DeviceSourceType.CyclingPower);
            
            deviceSetManager.DeviceAdapter.ReleaseDevice(device);

            CheckAndSetPowerSource();
        }

        /// <summary>
        /// Clears the pending power slot and its timer whatever the outcome; a null or unusable
        /// device leads to the next candidate.
        /// </summary>
        private void OnPowerDeviceProcessed(BaseDevice device)
        {
            DisposePowerTimer();
            
            connectingDevices.Remove(DeviceSourceType.CyclingPower);
            
            if (Debug)
            {
                Log.Debug("{CyclingPower} device processed: {Address}", DeviceSourceType.CyclingPower, device?.Address);
            }
            
            if (device == null)
            {
                CheckAndSetPowerSource();
                return;
            }

            // TrySetDeviceAsType is reached only for a connected device.
            if (device.IsConnected && TrySetDeviceAsType(DeviceSourceType.CyclingPower, device))
            {
                OnPowerSourceSet(device);
            }
            else
            {
                OnPowerDeviceSetFailed(device);
            }
        }

        /// <summary>
        /// A power device that also advertises controllable or cadence support is assigned to those
        /// types too; the results are discarded, and the other-source step then fills whatever is
        /// still empty.
        /// </summary>
        private void OnPowerSourceSet(BaseDevice device)
        {
            TrySetPowerDeviceAsType(device, DeviceSourceType.CyclingControllable);
            TrySetPowerDeviceAsType(device, DeviceSourceType.CyclingCadence);
            
            CheckAndSetOtherSources();
        }

        private void OnPowerDeviceSetFailed(BaseDevice device)
        {
            deviceSetManager.DeviceAdapter.ReleaseDevice(device);
            CheckAndSetPowerSource();
        }

        private void TrySetPowerDeviceAsType(BaseDevice device, DeviceSourceType type)
        {
            if (device.DeviceInfo.SupportedSourceTypes.HasFlag(type))
            {
                // Marked tried so the other-source step will not create this device again for this
                // type.
                triedDevices[type].Add((device.Address));
                TrySetDeviceAsType(type, device);
            }
        }
        
        #endregion

        #region other source
        
        /// <summary>
        /// The order in which the remaining types are attempted.
        /// </summary>
        private static readonly DeviceSourceType[] OtherSourceTypes = 
        {
            DeviceSourceType.CyclingControllable,
            DeviceSourceType.HeartRate, 
            DeviceSourceType.CyclingCadence
        };

        private void CheckAndSetOtherSources()
        {
            if (IsDeviceSetComplete())
            {
                CheckDoneAndInvoke();
                return;
            }

            // Only the types that still have no source.
            var types = OtherSourceTypes.Where(type => deviceSetManager.GetDevice(type) == null).ToList();

            if (!types.Any())
            {
                Log.Warn("No source left to set by autoscan, but device set not complete");
                CheckDoneAndInvoke();
                return;
            }

            // The other-sources timer starts once for the whole phase and is not reset per
            // candidate; when it fires the pass completes even if connections are still pending.
            Progress = AutoscanProgress.ConnectOther;
            if (otherTimer == null)
            {
                otherTimer = new Timer(new UITimerCallbackMonitor(OnOtherDeviceConnectionTimeout), null, deviceConnectTimeout, Timeout.InfiniteTimeSpan);
            }
            
            foreach (var type in types)
            {
                CheckAndSetSource(type);
            }
        }

        /// <summary>
        /// Same candidate walk as the power step, keyed by type, but with no timer per device; a
        /// pending entry for the type blocks new attempts.
        /// </summary>
        private void CheckAndSetSource(DeviceSourceType type)
        {
            var device = deviceSetManager.GetDevice(type);
            if (device != null)
            {
                return;
            }

            if (connectingDevices.Keys.Any(t => t == type))
            {
                return;
            }
            
            var infoDevice = GetDevicesByType(type).FirstOrDefault();
            if (infoDevice == null)
            {
                return;
            }
                
            triedDevices[type].Add(infoDevice.Address);
                
            var createdDevice = deviceSetManager.DeviceAdapter.CreateDevice(infoDevice);

            if (createdDevice == null)
            {
                // The address is already marked tried, so this recursion moves on to the next
                // candidate.
                CheckAndSetSource(type);
                return;
            }
            
            if (Debug)
            {
                Log.Debug("Adding device to connect to {Type}: {Address}", type, createdDevice.Address);
            }
            
            if (createdDevice.IsConnected)
            {
                OnOtherDeviceProcessed(type, createdDevice);
            }
            else
            {
                connectingDevices[type] = createdDevice;
            }
        }
        
        private void OnOtherDeviceConnectionTimeout(object state)
        {
            if (otherTimer == null)
            {
                return;
            }
            
            if (Disposed)
            {
                Log.Warn("Autoscan other device connection timer callback invoked on already disposed controller");
                return;
            }

            if (Debug)
            {
                Log.Debug("Other devices connection timeout");
            }
            
            // Goes straight to InvokeDoneInternal, skipping the completion condition; the saved
            // flag is restored by dispose.
            InvokeDoneInternal();
        }

        /// <summary>
        /// Frees the type's pending slot first, so a retry below can start a new candidate for the
        /// same type.
        /// </summary>
        private void OnOtherDeviceProcessed(DeviceSourceType type, BaseDevice device)
        {
            connectingDevices.Remove(type);
            
            if (Debug)
            {
                Log.Debug("{Type} device processed: {Address}", type, device?.Address);
            }
            
            if (device == null)
            {
                CheckAndSetSource(type);
                return;
            }

            if (device.IsConnected && TrySetDeviceAsType(type, device))
            {
                OnOtherDeviceSet(device);
            }
            else
            {
                OnOtherDeviceSetFailed(type, device);
            }
        }

        private void OnOtherDeviceSet(BaseDevice device)
        {
            CheckDoneAndInvoke();
        }

        private void OnOtherDeviceSetFailed(DeviceSourceType type, BaseDevice device)
        {
            // The same device may be pending or already set for another type, such as a power
            // device also used for cadence; it is released only when neither applies.
            if (connectingDevices.Values.All(d => d != device) && !deviceSetManager.DeviceSet.SourceDevices.Contains(device))
            {
                deviceSetManager.DeviceAdapter.ReleaseDevice(device);
            }
            
            CheckAndSetSource(type);
        }
        
        #endregion

        #region helpers

        /// <summary>
        /// Ascending by interface priority value; List.Sort is unstable, so devices with equal
        /// priority have no guaranteed order.
        /// </summary>
        private static int InterfaceComparison(DeviceInfo i1, DeviceInfo i2)
        {
            return i1.Interface.Priority().CompareTo(i2.Interface.Priority());
        }

        /// <summary>
        /// Only the four autoscan types are accepted; any other type throws inside the try and,
        /// like any SetSource exception, ends as a logged false.
        /// </summary>
        private bool TrySetDeviceAsType(DeviceSourceType type, BaseDevice device)
        {
            try
            {
                switch (type)
                {
                    case DeviceSourceType.CyclingPower:
                    case DeviceSourceType.HeartRate:
                    case DeviceSourceType.CyclingCadence:
                    case DeviceSourceType.CyclingControllable:
                        deviceSetManager.SetSource(type, device);
                        if (Debug)
                        {
                            Log.Debug("Successful set {Type} source: {Address}", type, device?.Address);
                        }
                        return true;
                    
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "AutoScan - Unable to set {Device} as {Type}", device?.DeviceInfo?.Name, type);
                return false;
            }
        }
        
        private Queue<DeviceInfo> GetDevicesByType(DeviceSourceType type)
        {
            // Keeps devices not yet tried for this type whose supported types include it; the
            // comparison only forwards to InterfaceComparison.
            return GetDevicesByPredicate(info => !triedDevices[type].Contains(info.Address) && info.SupportedSourceTypes.HasFlag(type), (info1, info2) =>
            {
                var compareValue = InterfaceComparison(info1, info2);

                return compareValue;
            });
        }

        private Queue<DeviceInfo> GetDevicesByPredicate(Func<DeviceInfo, bool> predicate, Comparison<DeviceInfo> comparision = null)
        {
            // ToList takes a snapshot, so later discovery messages do not change the returned
            // queue.
            return SortToQueue(scannedDevices.Values.Where(predicate).ToList(), comparision);
        }

        private static Queue<DeviceInfo> SortToQueue(List<DeviceInfo> list, Comparison<DeviceInfo> comparision = null)
        {
            list.Sort(comparision ?? InterfaceComparison);
            
            return new Queue<DeviceInfo>(list);
        }

        private void UpdateDeviceInfo(DeviceInfo info)
        {
            // Keyed by address: a later message for the same address replaces the earlier info.
            scannedDevices[info.Address] = info;
        }
        
        /// <summary>
        /// Checks the controller, then the manager, then the adapter; the first one found disposed
        /// throws.
        /// </summary>
        private void CheckDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(nameof(AutoscanController));
            }
            if (deviceSetManager.IsDisposed)
            {
                throw new ObjectDisposedException(nameof(deviceSetManager));
            }
            if (deviceSetManager.DeviceAdapter.IsDisposed)
            {
                throw new ObjectDisposedException(nameof(deviceSetManager.DeviceAdapter));
            }
        }

        /// <summary>
        /// Setting the field to null is what the timer callbacks and the scan-ended checks rely on.
        /// </summary>
        private void DisposeScanTimer()
        {
            if (scanTimer != null)
            {
                scanTimer.Dispose();
                scanTimer = null;
            }
        }

        private void DisposePowerTimer()
        {
            if (powerTimer != null)
            {
                powerTimer.Dispose();
                powerTimer = null;
            }
        }

        private void DisposeOtherTimer()
        {
            if (otherTimer != null)
            {
                otherTimer.Dispose();
                otherTimer = null;
            }
        }

        private void DisposeTimers()
        {
            DisposeScanTimer();
            DisposePowerTimer();
            DisposeOtherTimer();
        }

        /// <summary>
        /// A null manager or adapter is only logged; scanning is stopped and removed devices are
        /// released only while the manager is not disposed.
        /// </summary>
        private void CleanupBikeManger()
        {
            if (deviceSetManager == null)
            {
                Log.Warn("{Name} null, should not happen", nameof(deviceSetManager));
            }
            else if (deviceSetManager.DeviceAdapter == null)
            {
                Log.Warn("{Name} null, should not happen", nameof(deviceSetManager.DeviceAdapter));
            }

            if (deviceSetManager != null && !deviceSetManager.IsDisposed)
            {
                deviceSetManager.DeviceAdapter?.StopScan();
                
                deviceSetManager.ReleaseRemovedDevices();
            }
        }
        
        #endregion
    }
}
