/*
 * Hosts the WCL BLE manager and advertisement watcher on one worker thread and creates one
 * WclBleGattThread per peripheral. The constructor switches WCL messaging to APC.
 * SetUpWorkerThread opens the manager and wires the watcher callbacks, which are forwarded to weak
 * events without any UI marshalling. GATT threads live in a dictionary guarded by gLocker; each
 * one removes itself through GattThreadStoppedCallback, which raises GattThreadStopped only if the
 * thread was still registered. CleanUpWorkerThread unhooks the watcher, stops scanning and all
 * GATT threads, closes the manager and disposes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    internal class WclBleMainThread : WclBleThread
    {
        // ReSharper disable MemberCanBePrivate.Global

        #region Delegates

        internal delegate void ManagerStatusChangedCallback(WclBleMainThread thread, WclBleManagerStatus status);

        public delegate void WclAdvertisementManufactureDataDelegate(WclBleMainThread sender, long address, long timestamp, sbyte rssi,
                                                                     byte[] manufacturerData);

        public delegate void WclAdvertisementPacketDelegate(WclBleMainThread sender, long address, string name, int rssi,
                                                            WclBleAdvertisementType packetType, Guid? service);

        public delegate void WclAdvertisementServiceDataDelegate(WclBleMainThread sender, long address, long timestamp, sbyte rssi,
                                                                 byte[] serviceData);

        #endregion

        #region Lifecycle methods

        internal WclBleMainThread()
        {
            Log.Info("Wcl manager main thread created -> WCL messaging model set to APC");
            // Runs at construction, before SetUpWorkerThread creates any WCL object.
            WclAlertableWait.SetApcSync();
        }

        #endregion

        #region Properties

        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleHwInterface;

        #endregion

        #region Public events

        /// <summary>
        ///     Event raised when any of WCL watcher events received (all we support for now)
        /// </summary>
        public event WclAdvertisementPacketDelegate ScanInfoReceived
        {
            add => scanInfoReceived += value;
            remove => scanInfoReceived -= value;
        }
        /// <summary>
        ///     Event raised when a GATT thread has stopped
        /// </summary>
        public event GattThreadStopped GattThreadStopped
        {
            add => gattThreadStopped += value;
            remove => gattThreadStopped -= value;
        }

        /// <summary>
        ///     Event raised when manager status has changed
        /// </summary>
        public event ManagerStatusChangedCallback ManagerStatusChanged
        {
            add => managerStatusChanged += value;
            remove => managerStatusChanged -= value;
        }

        /// <summary>
        ///     Event raised when Manufacturer Data packet has been received
        /// </summary>
        public event WclAdvertisementManufactureDataDelegate AdvertisementManufactureDataReceived
        {
            add => advertisementManufactureDataReceived += value;
            remove => advertisementManufactureDataReceived -= value;
        }

        /// <summary>
        ///     Event raised when Service Data packet has been received
        /// </summary>
        public event WclAdvertisementServiceDataDelegate AdvertisementServiceDataReceived
        {
            add => advertisementServiceDataReceived += value;
            remove => advertisementServiceDataReceived -= value;
        }

        #endregion

        #region WCL manager watcher event handlers

        private void OnManagerStatusChanged(WclBleManager manager, WclBleManagerStatus status)
        {
            // Status changes are forwarded on whatever thread the manager calls back on. Nothing
            // is posted to the UI thread here.
            SafeInvoke(managerStatusChanged, this, status);
        }

        private void OnInfoPacketReceived(object sender, long address, long timestamp, sbyte rssi, string name,
                                          WclBleAdvertisementType packetType, byte flags)
        {
            // Info packets carry a name and packet type with a null service. Timestamp and flags
            // are dropped, and rssi is widened from sbyte to int for the delegate.
            SafeInvoke(scanInfoReceived, this, address, name, rssi, packetType, null);
        }

        private void OnUuidPacketReceived(object sender, long address, long timestamp, sbyte rssi, Guid uuid)
        {
            // UUID packets share ScanInfoReceived with info packets: they arrive with a null name,
            // type Unknown and the UUID as the service.
            SafeInvoke(scanInfoReceived, this, address, null, rssi, WclBleAdvertisementType.Unknown, uuid);
        }

        private void OnManufactureDataReceived(object sender, long address, long timestamp, sbyte rssi, byte[] manufacturerData)
        {
            // Manufacturer and service data keep the timestamp and the sbyte rssi, unlike
            // ScanInfoReceived.
            advertisementManufactureDataReceived.SafeInvoke(this, address, timestamp, rssi, manufacturerData);
        }

        private void OnServiceDataReceived(object sender, long address, long timestamp, sbyte rssi, byte[] serviceData)
        {
            advertisementServiceDataReceived.SafeInvoke(this, address, timestamp, rssi, serviceData);
        }

        #endregion

        #region Worker thread components factories

        /// <summary>
        ///     Create new instance of GATT client.
        /// </summary>
        /// <param name="info">
        ///     Peripheral to create GATT client for
        /// </param>
        public WclBleGattThread CreateGattThread(BlePeripheralInfo info)
        {
            // Lookup and insert happen under one lock, so two callers cannot both create a thread
            // for the same peripheral; the second one gets an ArgumentException.
            lock (gLocker)
            {
                if (!gattClients.ContainsKey(info))
                {
                    // The new thread gets the manager's radio and this class's stop callback, so
                    // it can remove itself from gattClients when it stops.
                    var ret = new WclBleGattThread(info, wclManager.Radio, GattThreadStoppedCallback);
                    gattClients[info] = ret;
                    return ret;
                }

                throw new ArgumentException($"GATT thread for given peripheral info {info} already exists");
            }
        }

        public WclBleGattThread GetGattThread(BlePeripheralInfo info)
        {
            lock (gLocker)
            {
                if (gattClients.ContainsKey(info))
                    return gattClients[info];

                // Returns null for a peripheral with no registered thread, including one that has
                // already stopped.
                return null;
            }
        }

        public bool StartWatcher()
        {
            // The return value only says whether the action was queued. The scan itself starts
            // later, on the worker thread, with the manager's radio.
            return EnqueueAction(delegate { wclWatcher.StartScan(wclManager.Radio); });
        }

        public bool StopWatcher()
        {
            return EnqueueAction(delegate { wclWatcher.StopScan(); });
        }

        #endregion

        #region Protected methods

        protected override void SetUpWorkerThread()
        {
            if (Debug)
                Log.Debug("Starting WCL BLE manager worker thread procedure");
            {
                wclManager = new WclBleManager{ManagerStatusChanged = OnManagerStatusChanged};
                var res = wclManager.Open();
                // A failed Open is logged as eight hex digits, so 1 appears as 0x00000001. Setup
                // still goes on and still creates the watcher.
                if (res != 0) Log.Error("WCL BLE Manager Open failed: 0x{Res:X8}", res);
            }

            wclWatcher = new WclBleWatcher
                         {
                             InfoPacketReceived     = OnInfoPacketReceived,
                             UuidPacketReceived     = OnUuidPacketReceived,
                             ManufactureDataReceived = OnManufactureDataReceived,
                             ServiceDataReceived     = OnServiceDataReceived
                         };
        }

        protected override void CleanUpWorkerThread()
        {
            if (Debug)
                Log.Debug("Terminating worker thread procedure for WCL BLE manager");

            // Watcher callbacks are cleared first, so no scan events are forwarded during
            // teardown.
            wclWatcher.InfoPacketReceived      = null;
            wclWatcher.UuidPacketReceived      = null;
            wclWatcher.ManufactureDataReceived = null;
            wclWatcher.ServiceDataReceived     = null;

            if (wclWatcher.Active)
                wclWatcher.StopScan();

            // GATT threads are stopped before the manager closes, because each one was given
            // wclManager.Radio.
            StopGattThreads();

            if (wclManager.Active)
            {
                wclManager.ManagerStatusChanged = null;
                wclManager.Close();
            }

            // Pending APC messages are drained before either object is disposed.
            ProcessPendingAPCMessages();

            wclWatcher.Dispose();
            wclManager.Dispose();

            wclManager = null;
            wclWatcher = null;
        }

        #endregion

        #region Private events

        private WeakEvent<ManagerStatusChangedCallback>            managerStatusChanged;
        private WeakEvent<WclAdvertisementPacketDelegate>          scanInfoReceived;
        private WeakEvent<GattThreadStopped>                       gattThreadStopped;
        private WeakEvent<WclAdvertisementManufactureDataDelegate> advertisementManufactureDataReceived;
        private WeakEvent<WclAdvertisementServiceDataDelegate>     advertisementServiceDataReceived;

        #endregion

        #region Private fields

        /// <summary>
        ///     WCL manager object on main thread
        /// </summary>
        private WclBleManager wclManager;

        /// <summary>
        ///     Housekeeping of all GATT client objects (cannot be both on same layer, GATT client object must be
        ///     created dynamically).
        /// </summary>
        private readonly Dictionary<BlePeripheralInfo, WclBleGattThread> gattClients = new Dictionary<BlePeripheralInfo, WclBleGattThread>();

        /// <summary>
        ///     Locker object to ensure the exlusiveness of subthreads clearance.
        /// </summary>
        private readonly object gLocker = new object();

        /// <summary>
        ///     WCL Watcher object on main thread
        /// </summary>
        private WclBleWatcher wclWatcher;

        #endregion

        #region Private methods

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Takes a snapshot and clears the registry under the lock, then stops each thread outside
        /// it. Because the entries are already gone, GattThreadStoppedCallback finds none and
        /// raises no GattThreadStopped for these threads; keeping Stop outside the lock leaves
        /// gLocker free for that callback.
        /// </summary>
        private void StopGattThreads()
        {
            WclBleGattThread[] threads;

            lock (gLocker)
            {
                if (gattClients.Count == 0)
                    return;

                threads = gattClients.Values.ToArray();
                gattClients.Clear();
            }

            threads.ForEach(gt => gt.Stop());
        }
        /// <summary>
        /// Only a thread still in gattClients is removed and reported, so a second stop or a
        /// shutdown-time stop raises nothing. The event is raised after the lock is released.
        /// </summary>
        private void GattThreadStoppedCallback(WclBleGattThread gattThread)
        {
            var shouldInvoke = false;
            lock (gLocker)
            {
                if (Debug) Log.Debug("GATT thread object for device [{Device}] stopped", gattThread.Peripheral.ToLogObject());
                if (gattClients.ContainsKey(gattThread.Peripheral))
                {
                    gattClients.Remove(gattThread.Peripheral);
                    shouldInvoke = true;
                }
            }

            if (shouldInvoke)
                SafeInvoke(gattThreadStopped, this, gattThread);
        }

        /// <summary>
        /// These typed overloads pass their arguments to WeakEvent.SafeInvoke. The advertisement
        /// overload takes rssi as sbyte and widens it to int for the delegate.
        /// </summary>
        private static void SafeInvoke(WeakEvent<ManagerStatusChangedCallback> callback, WclBleMainThread thread, WclBleManagerStatus status)
        {
            callback.SafeInvoke(thread, status);
        }

        private static void SafeInvoke(WeakEvent<WclAdvertisementPacketDelegate> callback, object sender, long address, string name, sbyte rssi,
                                       WclBleAdvertisementType packetType, Guid? service)
        {
            callback.SafeInvoke(sender, address, name, rssi, packetType, service);
        }

        private static void SafeInvoke(WeakEvent<GattThreadStopped> callback, WclBleMainThread thread, WclBleGattThread gatt)
        {
            callback.SafeInvoke(thread, gatt);
        }

        #endregion
    }
}
