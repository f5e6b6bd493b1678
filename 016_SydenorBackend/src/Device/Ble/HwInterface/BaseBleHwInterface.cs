/*
 * Base for platform BLE back ends. Each public operation throws ObjectDisposedException once the
 * object is disposed; otherwise it forwards unchanged to an abstract Do* method that the platform
 * subclass implements. Subclasses report asynchronous results through the shared callbacks
 * collection and the protected event fields, raising them via the SafeInvoke helpers. They also
 * update BleState, whose setter notifies state subscribers only on an actual change. Dispose tears
 * everything down once, in a fixed order, then marks the object disposed; after that every
 * operation and state change throws.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Settings;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    public abstract class BaseBleHwInterface : IBleHwInterface
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Holds the per-operation callbacks that subclasses register when starting an operation
        /// and complete when the platform answers; Dispose empties it.
        /// </summary>
        protected readonly BleCallbackCollection callbacks = new BleCallbackCollection();

        /// <summary>
        /// These are broadcast events, unlike the one-shot callbacks, and the public event
        /// accessors add and remove handlers through them. The fields start out null, hence the
        /// null-conditional calls in Dispose.
        /// </summary>
        protected WeakEvent<BluetoothStateChangedCallback> bluetoothStateChanged;
        protected WeakEvent<HwInterfaceErrorCallback> hwInterfaceError;
        protected WeakEvent<PeripheralDisconnectedCallback> peripheralDisconnectedEvent;
        protected WeakEvent<CharacteristicReadCallback> characteristicReadEvent;
        protected WeakEvent<CharacteristicWroteCallback> characteristicWroteEvent;

        /// <summary>
        /// Discovery callback kept outside the callback collection; Dispose clears it.
        /// </summary>
        protected PeripheralDiscoveredCallback peripheralDiscoveredCallback;
        /// <summary>
        /// Backing field for BleState; it holds the default enum value until a subclass sets it.
        /// </summary>
        private BleState nativeState;

        public event BluetoothStateChangedCallback BluetoothStateChangedEvent
        {
            add => bluetoothStateChanged += value;
            remove => bluetoothStateChanged -= value;
        }

        public event HwInterfaceErrorCallback HwInterfaceErrorEvent
        {
            add => hwInterfaceError += value;
            remove => hwInterfaceError -= value;
        }

        public event PeripheralDisconnectedCallback PeripheralDisconnectedEvent
        {
            add => peripheralDisconnectedEvent += value;
            remove => peripheralDisconnectedEvent -= value;
        }

        public event CharacteristicReadCallback CharacteristicReadEvent
        {
            add => characteristicReadEvent += value;
            remove => characteristicReadEvent -= value;
        }

        public event CharacteristicWroteCallback CharacteristicWroteEvent
        {
            add => characteristicWroteEvent += value;
            remove => characteristicWroteEvent -= value;
        }

        /// <summary>
        /// Called from Dispose after handlers and callbacks have already been cleared.
        /// </summary>
        protected abstract void DoDispose();

        protected abstract void DoScanForPeripheralsWithServices(List<Guid> serviceUuid,
            PeripheralDiscoveredCallback callback);

        protected abstract void DoStopScan();
        protected abstract BlePeripheralInfo DoGetPeripheral(string address);
        protected abstract void DoConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback);
        protected abstract void DoReleasePeripheral(BlePeripheralInfo peripheral);

        protected abstract void DoDisconnectPeripheral(BlePeripheralInfo peripheral,
            PeripheralDisconnectedCallback callback);

        protected abstract void DoDiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback);

        protected abstract void DoDiscoverCharacteristic(BleServiceInfo service,
            CharacteristicsDiscoveredCallback callback);

        protected abstract void DoReadCharacteristic(BleCharacteristicInfo characteristic,
            CharacteristicReadCallback callback);

        /// <summary>
        /// Unlike the other operations, write returns a bool from the subclass, which the public
        /// method passes straight back to the caller.
        /// </summary>
        protected abstract bool DoWriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data,
            BleCharacteristicWriteType writeType, CharacteristicWroteCallback callback);

        protected abstract void DoSubscribeCharacteristic(BleCharacteristicInfo characteristicInfo,
            CharacteristicNotificationEnabledCallback callback);

        public void ScanForPeripheralsWithServices(List<Guid> serviceUuid, PeripheralDiscoveredCallback callback)
        {
            CheckDisposed();

            DoScanForPeripheralsWithServices(serviceUuid, callback);
        }

        public void StopScan()
        {
            CheckDisposed();

            DoStopScan();
        }

        public BlePeripheralInfo GetPeripheral(string address)
        {
            CheckDisposed();

            return DoGetPeripheral(address);
        }

        public void ConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback)
        {
            CheckDisposed();

            DoConnectPeripheral(peripheral, callback);
        }

        public void ReleasePeripheral(BlePeripheralInfo peripheral)
        {
            CheckDisposed();

            DoReleasePeripheral(peripheral);
        }

        public void DisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback)
        {
            CheckDisposed();

            DoDisconnectPeripheral(peripheral, callback);
        }

        public void DiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback)
        {
            CheckDisposed();

            DoDiscoverServices(peripheral, callback);
        }

        public void DiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback)
        {
            CheckDisposed();

            DoDiscoverCharacteristic(service, callback);
        }

        public void ReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback)
        {
            CheckDisposed();

            DoReadCharacteristic(characteristic, callback);
        }

        public bool WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data,
            BleCharacteristicWriteType writeType, CharacteristicWroteCallback callback)
        {
            CheckDisposed();

            return DoWriteCharacteristic(characteristic, data, writeType, callback);
        }

        public void SubscribeCharacteristic(BleCharacteristicInfo characteristic,
            CharacteristicNotificationEnabledCallback callback)
        {
            CheckDisposed();

            DoSubscribeCharacteristic(characteristic, callback);
        }

        public BleState BleState
        {
            get => nativeState;

            protected set
            {
                // The setter throws once the object is disposed, so subclasses must not set state
                // after Dispose completes.
                CheckDisposed();

                // Setting the current value again does nothing, so subscribers see one
                // notification per real transition.
                if (nativeState != value)
                {
                    nativeState = value;

                    if (Debug)
                    {
                        Log.Debug("BLE state changed: {State}", value);
                    }

                    SafeInvoke(bluetoothStateChanged, this, nativeState);
                }
            }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // A repeated call returns here without doing anything.
            if (IsDisposed)
            {
                return;
            }

            // This runs while IsDisposed is still false, so the setter does not throw. Current
            // subscribers get a final Unknown notification before their handlers are removed,
            // unless the state was already Unknown.
            BleState = BleState.Unknown;

            bluetoothStateChanged?.RemoveAllHandlers();
            hwInterfaceError?.RemoveAllHandlers();
            peripheralDisconnectedEvent?.RemoveAllHandlers();
            characteristicReadEvent?.RemoveAllHandlers();
            characteristicWroteEvent?.RemoveAllHandlers();
            peripheralDiscoveredCallback = null;

            // Pending callbacks are dropped without being invoked, so callers waiting on an
            // operation get no reply.
            callbacks?.ClearAll();

            DoDispose();

            // The flag is set last so the steps above, including the BleState setter, still pass
            // CheckDisposed.
            IsDisposed = true;
        }

        private void CheckDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Debug logging of state changes needs both the logger's debug level and the
        /// DebugBleHwInterface app setting.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleHwInterface;

        /// <summary>
        /// These overloads forward to SafeInvoke extensions with the arguments each callback type
        /// expects, giving subclasses one name for raising any event.
        /// </summary>
        protected static void SafeInvoke(WeakEvent<BluetoothStateChangedCallback> callback,
            IBleHwInterface hwInterface, BleState bleState)
        {
            callback.SafeInvoke(hwInterface, bleState);
        }

        protected static void SafeInvoke(WeakEvent<HwInterfaceErrorCallback> callback, IBleHwInterface hwInterface,
            BleHwInterfaceError error)
        {
            callback.SafeInvoke(hwInterface, error);
        }

        protected static void SafeInvoke(WeakEvent<PeripheralDisconnectedCallback> callback, IBleHwInterface hwInterface,
            BlePeripheralInfo peripheral, BleResponse response)
        {
            callback.SafeInvoke(hwInterface, peripheral, response);
        }

        protected static void SafeInvoke(WeakEvent<CharacteristicReadCallback> callback, IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            callback.SafeInvoke(hwInterface, characteristic, response);
        }

        protected static void SafeInvoke(WeakEvent<CharacteristicWroteCallback> callback, IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic, BleResponse<BleCharacteristicWriteType> response)
        {
            callback.SafeInvoke(hwInterface, characteristic, response);
        }

        protected static void SafeInvoke(PeripheralDiscoveredCallback callback, IBleHwInterface hwInterface,
            BleAdvertisementInfo advInfo)
        {
            callback.SafeInvoke(hwInterface, advInfo);
        }
    }
}
