/*
 * Runs all GATT work for one BLE peripheral through a single action queue, with one
 * WclBleGattClient as the native client. Each public request first checks that the queue can take
 * work and, where needed, maps the caller's service or characteristic object to its native
 * counterpart. It then enqueues a delegate that calls the client and hands the native result code
 * to a matching On... handler. Each handler turns the code into a BleResponse and posts the
 * matching weak event to the UI thread. The mapping dictionaries are filled only by discovery, so
 * services must be discovered before characteristics, and characteristics before read, write or
 * subscribe. The client lives from SetUpWorkerThread to CleanUpWorkerThread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    // ReSharper disable MemberCanBePrivate.Global

    internal class WclBleGattThread : WclBleThread
    {
        #region Public constants

        /// <summary>
        /// Domain string put on every BleHwInterfaceError this class builds, so a listener can tell
        /// these native codes apart from errors raised elsewhere.
        /// </summary>
        public const string WclBleGattClientErrorDomain = "WclBleGattClientErrorDomain";

        #endregion

        #region Delegates

        /// <summary>
        /// Every event signature passes this thread as the sender and the caller's own info object,
        /// never the native object. The BleResponse carries the success flag plus either data or an
        /// error.
        /// </summary>
        public delegate void GattCharacteristicChangedDelegate(WclBleGattThread gattClient, BleCharacteristicInfo characteristic,
                                                               BleResponse<byte[]> response);

        public delegate void GattCharacteristicReadDelegate(WclBleGattThread gattClient, BleCharacteristicInfo characteristic,
                                                            BleResponse<byte[]> response);

        public delegate void GattCharacteristicSubscribedDelegate(WclBleGattThread gattClient, BleCharacteristicInfo characteristic,
                                                                  BleResponse response);

        public delegate void GattCharacteristicWroteDelegate(WclBleGattThread gattClient, BleCharacteristicInfo characteristic,
                                                             BleResponse<BleCharacteristicWriteType> response);

        public delegate void GattCharacteristicsDiscoveredDelegate(WclBleGattThread gattClient, BleServiceInfo service,
                                                                   BleResponse<List<BleCharacteristicInfo>> response);

        /// <summary>
        /// Called from CleanUpWorkerThread after the client is disposed. WclBleMainThread passes
        /// its GattThreadStoppedCallback here, so the thread removes itself from the main thread's
        /// registry.
        /// </summary>
        public delegate void WclBleGattThreadStoppedCallback(WclBleGattThread clientThread);

        #endregion

        #region Lifecycle methods

        /// <summary>
        /// The constructor only stores its inputs. The native client is created later, in
        /// SetUpWorkerThread.
        /// </summary>
        internal WclBleGattThread(BlePeripheralInfo peripheral, IntPtr radio, WclBleGattThreadStoppedCallback stopCallback)
        {
            Peripheral = peripheral;
            // The peripheral address string is parsed as hexadecimal, so "00A0" becomes 160. A
            // string that is not hex makes long.Parse throw here, before any thread exists.
            address = long.Parse(peripheral.Address, NumberStyles.HexNumber);
            rPtr = radio;
            threadStoppedCallback = stopCallback;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Tracing needs both NLog debug level and the app setting. Both are read on every access,
        /// so a change to either takes effect at once.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleHwInterface;

        /// <summary>
        ///     Client state
        /// </summary>
        public WclBleGattClientState GattState { get; private set; }

        public BlePeripheralInfo Peripheral { get; }

        #endregion

        #region Public methods

        /// <summary>
        ///     Connect the client to the BLE peripheral
        /// </summary>
        /// <returns></returns>
        public int Connect()
        {
            // A nonzero return means nothing was queued. A return of 0 only means the connect was
            // queued; the real outcome arrives later through GattConnected.
            if (!CanLoadWork)
                return 196609;

            // Only a client in the Disconnected state may connect. Any other state returns its own
            // code, distinct from the queue check.
            if (gatt.State != WclBleGattClientState.Disconnected)
                return 327728;

            // Actions already queued for an earlier session are dropped, so no stale read or write
            // runs after the new connect.
            ClearActionQueue();

            if (Debug)
                Log.Debug("Connect enqueued {Address:X}", address);

            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Connect {Address:X}", address);

                              // Runs on the worker thread. The result comes back through
                              // OnConnected, which SetUpWorkerThread wired to the client.
                              gatt.Connect();
                          });

            return 0;
        }

        /// <summary>
        ///     Disconnect the client from the BLE peripheral
        /// </summary>
        /// <returns></returns>
        public int Disconnect()
        {
            if (!CanLoadWork)
                return 196609;

            // Mirrors Connect: only a Connected client accepts a disconnect request.
            if (gatt.State != WclBleGattClientState.Connected)
                return 327729;

            // Dropping queued work means the disconnect runs next, and nothing queued earlier runs
            // after it.
            ClearActionQueue();

            if (Debug)
            {
                // StackFrame(1) is the caller's frame, used only to log who asked for the
                // disconnect. It is built only when tracing is on.
                var frame = new StackFrame(1);
                Log.Debug("Disconnect enqueued {Address:X} by {DeclaringType}.{MethodName}", address,
                          frame.GetMethod().DeclaringType, frame.GetMethod().Name);
            }

            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Disconnect {Address:X}", address);

                              gatt.Disconnect();
                          });

            return 0;
        }

        /// <summary>
        ///     Discovers characteristics of given services.
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public int DiscoverCharacteristics(BleServiceInfo service)
        {
            if (!CanLoadWork)
                return 196609;

            // The service must be an object returned by this thread's own DiscoverServices. Any
            // other object is rejected with its own code and nothing is queued.
            if (!servicesMapping.ContainsKey(service))
                return 327734;

            var nSrvc = servicesMapping[service];

            if (Debug)
                Log.Debug("Discover chars enqueued {Address:X} / {Uuid}", address, nSrvc.Uuid);

            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Discover chars {Address:X} / {Uuid}", address, nSrvc.Uuid);

                              // The native list goes to OnCharacteristicsDiscovered, which also
                              // fills charMapping for later reads, writes and subscriptions.
                              var res = gatt.DiscoverCharacteristics(nSrvc, out var chars);
                              OnCharacteristicsDiscovered(service, res, chars);
                          });

            return 0;
        }

        /// <summary>
        ///     Discovers services of given peripheral
        /// </summary>
        /// <returns></returns>
        public int DiscoverServices()
        {
            if (!CanLoadWork)
                return 196609;

            if (Debug)
                Log.Debug("Discover services enqueued {Address:X}", address);

            // Unlike Connect, this checks no client state; a failure shows up only in the response
            // that GattServicesDiscovered delivers.
            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Discover services {Address:X}", address);

                              var res = gatt.DiscoverServices(out var services);
                              // OnServicesDiscovered fills servicesMapping, which
                              // DiscoverCharacteristics needs.
                              OnServicesDiscovered(res, services);
                          });

            return 0;
        }

        /// <summary>
        ///     Reads a value from given characteristic
        /// </summary>
        /// <param name="characteristic"></param>
        /// <returns></returns>
        public int ReadCharacteristicValue(BleCharacteristicInfo characteristic)
        {
            if (!CanLoadWork)
                return 196609;

            GattCharacteristic nCh;
            // charMapping is locked because the worker thread adds to it in ProcessCharacteristics
            // while callers look entries up here. The native object is resolved now, on the
            // caller's thread, and captured by the delegate.
            lock (charMapping)
                if (!charMapping.TryGetValue(characteristic, out nCh))
                    return 196609;

            if (Debug)
                Log.Debug("Read char enqueued {Address:X} / {Uuid}", address, nCh.Uuid);

            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Read char {Address:X} / {Uuid}", address, nCh.Uuid);

                              int res;
                              byte[] dt;
                              // The read blocks the worker until it returns. The result code and
                              // bytes then go to OnCharacteristicRead.
                              res = gatt.ReadCharacteristicValue(nCh, out dt);
                              OnCharacteristicRead(characteristic, res, dt);
                          });

            return 0;
        }

        /// <summary>
        ///     Subscribes to given Characteristic
        /// </summary>
        /// <param name="characteristic"></param>
        public int SubscribeCharacteristic(BleCharacteristicInfo characteristic)
        {
            if (!CanLoadWork)
                return 196609;

            GattCharacteristic nCh;
            lock (charMapping)
                if (!charMapping.TryGetValue(characteristic, out nCh))
                    return 196609;

            if (Debug)
                Log.Debug("Subscribe char enqueued {Address:X} / {Uuid}", address, nCh.Uuid);

            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Subscribe char {Address:X} / {Uuid}", address, nCh.Uuid);

                              // After a successful subscribe, OnCharacteristicsSubscribed records
                              // the native handle. From then on, notifications for that handle are
                              // raised as GattCharacteristicChanged.
                              var res = gatt.SubscribeCharacteristic(nCh);
                              OnCharacteristicsSubscribed(characteristic, nCh, res);
                          });

            return 0;
        }

        /// <summary>
        ///     Writes given data to specified characteristic
        /// </summary>
        /// <param name="characteristic"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public int WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data)
        {
            if (!CanLoadWork)
                return 196609;

            GattCharacteristic nCh;
            lock (charMapping)
                if (!charMapping.TryGetValue(characteristic, out nCh))
                    return 196609;

            // The hex dump is built only when tracing is on.
            if (Debug)
                Log.Debug("Write char enqueued {Address:X} / {Uuid} / {Data}", address, nCh.Uuid, data.ToHexString());

            // The delegate holds the same array the caller passed, not a copy. Bytes changed by
            // the caller before the action runs are the bytes that get written.
            EnqueueAction(delegate
                          {
                              if (Debug)
                                  Log.Debug("Write char {Address:X} / {Uuid} / {Data}", address, nCh.Uuid, data.ToHexString());

                              var res = gatt.WriteCharacteristic(nCh, data);
                              // Only the result code is passed on. The response always reports a
                              // write with response.
                              OnCharactersisticsWrote(characteristic, res);
                          });

            return 0;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs when the worker stops. The client is disconnected and drained before it is
        /// disposed, and listeners are detached only after the stop callback.
        /// </summary>
        protected override void CleanUpWorkerThread()
        {
            gatt.Disconnect();
            // Pending APC messages are processed while gatt still exists, so anything the client
            // queued to this thread is handled before Dispose.
            ProcessPendingAPCMessages();

            gatt.Dispose();
            gatt = null;

            // The stop callback runs before the handlers are cleared. It receives this instance
            // with Peripheral still set but gatt already null.
            threadStoppedCallback?.Invoke(this);


            // After this point, no subscriber registered earlier receives any event from this
            // instance.
            gattConnected?.RemoveAllHandlers();
            gattDisconnected?.RemoveAllHandlers();
            gattServicesDiscovered?.RemoveAllHandlers();
            gattCharacteristicsDiscovered?.RemoveAllHandlers();
            gattCharacteristicsSubscribed?.RemoveAllHandlers();
            gattCharacteristicWrote?.RemoveAllHandlers();
            gattCharacteristicChanged?.RemoveAllHandlers();
            gattCharacteristicRead?.RemoveAllHandlers();

            // The callback and radio pointer are cleared so a later clean-up pass cannot reach
            // them.
            threadStoppedCallback = null;
            rPtr                  = IntPtr.Zero;

            Log.Info("GATT worker thread clean up for {Device}", Peripheral);
        }

        protected override void SetUpWorkerThread()
        {
            // The client is created on the worker thread. Only connect, disconnect and
            // notification results arrive as callbacks; every other result comes from the return
            // value of a queued call.
            gatt = new WclBleGattClient(address, rPtr)
                   {
                       Connected             = OnConnected,
                       Disconnected          = OnDisconnected,
                       CharacteristicChanged = OnCharacteristicChanged
                   };

            Log.Info("GATT worker thread set up for {Device}", Peripheral);
        }

        #endregion

        #region Generic GATT Events

        /// <summary>
        ///     A Value from given characteristic has been read
        /// </summary>
        public event GattCharacteristicReadDelegate GattCharacteristicRead
        {
            // Each public event forwards add and remove to the WeakEvent field of the same
            // purpose. Events are raised only from the On... handlers, through
            // Execute.OnUIThreadAsync.
            add => gattCharacteristicRead += value;
            remove => gattCharacteristicRead -= value;
        }

        /// <summary>
        ///     Characteristic changed on given characteristic (Notify/Indication)
        /// </summary>
        public event GattCharacteristicChangedDelegate GattCharacteristicChanged
        {
            add => gattCharacteristicChanged += value;
            remove => gattCharacteristicChanged -= value;
        }

        /// <summary>
        ///     Characteristics has been discovered
        /// </summary>
        public event GattCharacteristicsDiscoveredDelegate GattCharacteristicsDiscovered
        {
            add => gattCharacteristicsDiscovered += value;
            remove => gattCharacteristicsDiscovered -= value;
        }

        /// <summary>
        ///     Given characteristic subscribed
        /// </summary>
        public event GattCharacteristicSubscribedDelegate GattCharacteristicSubscribed
        {
            add => gattCharacteristicsSubscribed += value;
            remove => gattCharacteristicsSubscribed -= value;
        }

        /// <summary>
        ///     Given characteristic has been written
        /// </summary>
        public event GattCharacteristicWroteDelegate GattCharacteristicWrote
        {
            add => gattCharacteristicWrote += value;
            remove => gattCharacteristicWrote -= value;
        }

        /// <summary>
        ///     Connected has been performe on Gatt Client object
        /// </summary>
        public event GattConnected GattConnected
        {
            add => gattConnected += value;
            remove => gattConnected -= value;
        }

        /// <summary>
        ///     Disconnected has been performe on Gatt Client object
        /// </summary>
        public event GattDisconnected GattDisconnected
        {
            add => gattDisconnected += value;
            remove => gattDisconnected -= value;
        }

        /// <summary>
        ///     Services has been discovered
        /// </summary>
        public event GattServicesDiscovered GattServicesDiscovered
        {
            add => gattServicesDiscovered += value;
            remove => gattServicesDiscovered -= value;
        }

        #endregion

        #region Private events

        private WeakEvent<GattCharacteristicChangedDelegate> gattCharacteristicChanged;
        private WeakEvent<GattCharacteristicReadDelegate>    gattCharacteristicRead;

        private WeakEvent<GattCharacteristicsDiscoveredDelegate>  gattCharacteristicsDiscovered;
        private WeakEvent<GattCharacteristicSubscribedDelegate>   gattCharacteristicsSubscribed;
        private WeakEvent<GattCharacteristicWroteDelegate>        gattCharacteristicWrote;
        private WeakEvent<GattConnected>                          gattConnected;
        private WeakEvent<GattDisconnected>                       gattDisconnected;
        private WeakEvent<GattServicesDiscovered>                 gattServicesDiscovered;

        #endregion

        #region HwInterface foo - WCL bridge mapping

        /// <summary>
        /// Characteristics built here always carry BleCharacteristicProperties.None. The native
        /// properties are not copied.
        /// </summary>
        private class WinBleCharacteristicInfo : BleCharacteristicInfo
        {
            public WinBleCharacteristicInfo(BleServiceInfo service, Guid id) : base(id, service, BleCharacteristicProperties.None)
            {
            }
        }

        /// <summary>
        /// Each service info object is tied to this thread's Peripheral.
        /// </summary>
        private class WinBleServiceInfo : BleServiceInfo
        {
            public WinBleServiceInfo(BlePeripheralInfo peripheral, Guid id) : base(id, peripheral)
            {
            }
        }

        /// <summary>
        /// Keys are the info objects that ProcessCharacteristics returned to callers, so lookups
        /// depend on BleCharacteristicInfo equality.
        /// </summary>
        private readonly Dictionary<BleCharacteristicInfo, GattCharacteristic> charMapping =
            new Dictionary<BleCharacteristicInfo, GattCharacteristic>();

        private readonly Dictionary<BleServiceInfo, GattService> servicesMapping = new Dictionary<BleServiceInfo, GattService>();

        /// <summary>
        /// Maps a native handle to the info object that subscribed to it. Entries are added only
        /// after a successful subscribe.
        /// </summary>
        private readonly Dictionary<ushort, BleCharacteristicInfo> subscribedCharHandles = new Dictionary<ushort, BleCharacteristicInfo>();

        #endregion

        #region Private fields

        /// <summary>
        ///     BDADDR of the BLE peripheral device
        /// </summary>
        private readonly long address;

        /// <summary>
        ///     GATT client
        /// </summary>
        private WclBleGattClient gatt;

        /// <summary>
        ///     Radio pointer.
        /// </summary>
        private IntPtr rPtr;

        /// <summary>
        ///     Callback to Main thread object invoked when this thread stopped
        /// </summary>
        private WclBleGattThreadStoppedCallback threadStoppedCallback;

        #endregion

        #region Private methods

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        // ReSharper disable once MemberCanBeMadeStatic.Local
        private void OnCharacteristicChanged(WclBleGattClient connection, ushort handle, byte[] value)
        {
            // Only if subscribed
            if (subscribedCharHandles.ContainsKey(handle))
            {
                // The notification is wrapped as a success that carries the raw bytes. Handles
                // never subscribed through this thread are dropped above.
                var characteristic = subscribedCharHandles[handle];

                var response = new BleResponse<byte[]>{IsSuccess = true, Data = value};

                // Once termination starts, nothing more is posted to the UI thread.
                if (!IsTerminating)
                    Execute.OnUIThreadAsync(delegate { gattCharacteristicChanged?.Call(this, characteristic, response); });
            }
        }

        private void OnCharacteristicRead(BleCharacteristicInfo characteristic, int result, byte[] data)
        {
            // The response succeeds or fails depending on WclBleErrors.IsSuccessCode. Data is set
            // only on success; otherwise Error holds the raw code.
            var response = new BleResponse<byte[]>{IsSuccess = WclBleErrors.IsSuccessCode(result)};

            if (response.IsSuccess)
            {
                response.Data = data;
            }
            else
            {
                response.Error = new BleHwInterfaceError(result, WclBleGattClientErrorDomain, "Error when reading value");
            }

            if (!IsTerminating)
                Execute.OnUIThreadAsync(delegate { gattCharacteristicRead?.Call(this, characteristic, response); });
        }

        private void OnCharacteristicsDiscovered(BleServiceInfo service, int result, GattCharacteristics characteristics)
        {
            var response = new BleResponse<List<BleCharacteristicInfo>>{IsSuccess = WclBleErrors.IsSuccessCode(result)};

            if (response.IsSuccess)
            {
                // Besides building the list, this registers each native characteristic in
                // charMapping.
                response.Data = ProcessCharacteristics(service, characteristics);
            }
            else
            {
                response.Error = new BleHwInterfaceError(result, WclBleGattClientErrorDomain, "Error when reading BLE services");
            }

            if (!IsTerminating)
                Execute.OnUIThreadAsync(delegate { gattCharacteristicsDiscovered?.Call(this, service, response); });
        }

        private void OnCharacteristicsSubscribed(BleCharacteristicInfo characteristic, GattCharacteristic nCharacteristic, int result)
        {
            var response = new BleResponse{IsSuccess = WclBleErrors.IsSuccessCode(result)};

            if (response.IsSuccess)
            {
                // A second subscribe for the same handle overwrites the entry, so notifications go
                // to the most recent info object.
                subscribedCharHandles[nCharacteristic.Handle] = characteristic;
            }
            else
            {
                response.Error = new BleHwInterfaceError(result, WclBleGattClientErrorDomain, "Error when subscribing Characteristics");
            }

            if (!IsTerminating)
                Execute.OnUIThreadAsync(delegate { gattCharacteristicsSubscribed?.Call(this, characteristic, response); });
        }

        private void OnCharactersisticsWrote(BleCharacteristicInfo characteristic, int result)
        {
            // Data is WriteWithResponse whether the write succeeded or not. Callers check
            // IsSuccess for the outcome.
            var response = new BleResponse<BleCharacteristicWriteType>
                           {
                               IsSuccess = WclBleErrors.IsSuccessCode(result),
                               Data      = BleCharacteristicWriteType.WriteWithResponse
                           };

            if (!response.IsSuccess)
            {
                response.Error = new BleHwInterfaceError(result, WclBleGattClientErrorDomain, "Error when reading value");
            }

            if (!IsTerminating)
                Execute.OnUIThreadAsync(delegate { gattCharacteristicWrote?.Call(this, characteristic, response); });
        }

        /// <summary>
        ///     Event handler for connected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="error"></param>
        private void OnConnected(WclBleGattClient sender, int error)
        {
            // While terminating, connect results are dropped before any response is built.
            if (IsTerminating)
                return;

            var response = new BleResponse{IsSuccess = WclBleErrors.IsSuccessCode(error)};

            // The code is formatted in hex, so 255 appears as "FF".
            if (!response.IsSuccess)
                response.Error = new BleHwInterfaceError(error, WclBleGattClientErrorDomain,
                                                         $"Failed to connect GATT. Error code {error:X}");

            Log.Info("GATT connection connected - {Device} , reason - {Error}", Peripheral, error);

            Execute.OnUIThreadAsync(delegate { gattConnected?.Call(this, response); });
        }

        /// <summary>
        ///     Event handler for disconnected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="reason"></param>
        private void OnDisconnected(WclBleGattClient sender, int reason)
        {
            // IsSuccess is always true here, and the raw reason code travels in Error for
            // listeners to inspect.
            var response = new BleResponse{IsSuccess = true, Error = new BleHwInterfaceError(reason, WclBleGattClientErrorDomain, $"GATT disconnect reason Ox{reason:X}")};

            // Error2String runs only when info logging is on. The event below is posted whether or
            // not the thread is terminating.
            if (Log.IsInfoEnabled)
                Log.Info("GATT disconnected: {Device}, reason: {Error}", Peripheral, reason.Error2String());

            Execute.OnUIThreadAsync(delegate { gattDisconnected?.Call(this, response); });
        }

        private void OnServicesDiscovered(int result, GattServices services)
        {
            var response = new BleResponse<List<BleServiceInfo>>{IsSuccess = WclBleErrors.IsSuccessCode(result)};

            if (response.IsSuccess)
            {
                // ProcessServices replaces the native reference for any key already in
                // servicesMapping.
                response.Data = ProcessServices(services);
            }
            else
            {
                response.Error = new BleHwInterfaceError(result, WclBleGattClientErrorDomain, "Error when reading BLE services");
            }

            if (!IsTerminating)
                Execute.OnUIThreadAsync(delegate { gattServicesDiscovered?.Call(this, response); });
        }

        private List<BleCharacteristicInfo> ProcessCharacteristics(BleServiceInfo service, GattCharacteristics characteristics)
        {
            // Capacity comes from the native Count. Each native characteristic produces one new
            // info object and one mapping entry, so 3 native entries give 3 of each, in native
            // order.
            var result = new List<BleCharacteristicInfo>((int)characteristics.Count);
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < characteristics.Count; i++)
            {
                var ch = characteristics.Chars[i];
                // WclGuidToNormalizedGuid converts the WCL UUID to a Guid before it is exposed to
                // callers.
                var info = new WinBleCharacteristicInfo(service, ch.Uuid.WclGuidToNormalizedGuid());
                // Map characteristic native object reference
                lock (charMapping)
                    charMapping[info] = ch;
                result.Add(info);
            }

            return result;
        }

        private List<BleServiceInfo> ProcessServices(GattServices services)
        {
            var result = new List<BleServiceInfo>((int)services.Count);
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < services.Count; i++)
            {
                var svc = services.Services[i];
                // A new info object is created per native service on every discovery and tied to
                // this thread's Peripheral.
                var info = new WinBleServiceInfo(Peripheral, svc.Uuid.WclGuidToNormalizedGuid());
                // Map service native object reference
                servicesMapping[info] = svc;
                result.Add(info);
            }

            return result;
        }


        #endregion
    }
}
