/*
 * Defines the contract for a Bluetooth LE hardware backend and the callback delegates through
 * which its asynchronous operations report back. The parameter types set the order of use: a scan
 * delivers advertisements, GetPeripheral turns an address into a BlePeripheralInfo, and that
 * peripheral is connected and has its services discovered. The BleServiceInfo values from that
 * discovery feed DiscoverCharacteristic, whose BleCharacteristicInfo values are then read, written
 * or subscribed. Callbacks passed to a call report that call's outcome, while the events report
 * Bluetooth state, hardware errors, disconnections and characteristic traffic not tied to a single
 * call.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    public delegate void PeripheralConnectedCallback(
        IBleHwInterface hwInterface,
        BlePeripheralInfo peripheral,
        BleResponse response);

    /// <summary>
    /// BleResponse error could be BleErrCodeGeneralError or BleErrCodeHwInterfaceDiedUnexpectedly
    /// </summary>
    public delegate void PeripheralDisconnectedCallback(
        IBleHwInterface hwInterface,
        BlePeripheralInfo peripheral,
        BleResponse response);

    public delegate void PeripheralDiscoveredCallback(
        IBleHwInterface hwInterface,
        Scan.BleAdvertisementInfo advInfo);


    /// <summary>
    /// The response wraps the list of services found on the peripheral; each BleServiceInfo in it
    /// is what DiscoverCharacteristic takes.
    /// </summary>
    public delegate void ServicesDiscoveredCallback(
        IBleHwInterface hwInterface,
        BlePeripheralInfo peripheral,
        BleResponse<List<BleServiceInfo>> response);

    public interface IBleHwInterface : IDisposable
    {
        BleState BleState { get; }

        bool IsDisposed { get; }

        event BluetoothStateChangedCallback BluetoothStateChangedEvent;

        /// <summary>
        /// Fired if something unexpected broke down. Discards all callbacks by scanning and pairing - reinitialize everything you depend on
        /// </summary>
        event HwInterfaceErrorCallback HwInterfaceErrorEvent;

        event PeripheralDisconnectedCallback PeripheralDisconnectedEvent;

        event CharacteristicReadCallback CharacteristicReadEvent;
        event CharacteristicWroteCallback CharacteristicWroteEvent;

        /// <summary>
        /// The list gives the service UUIDs to scan for; discovered advertisements arrive through
        /// the callback as BleAdvertisementInfo, not as BlePeripheralInfo.
        /// </summary>
        void ScanForPeripheralsWithServices(List<Guid> serviceUuid, PeripheralDiscoveredCallback callback);

        void StopScan();

        /// <summary>
        /// Returns null when peripheral was not discovered before
        /// </summary>
        BlePeripheralInfo GetPeripheral(string address);

        void ConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback);

        void DisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback);

        void ReleasePeripheral(BlePeripheralInfo peripheral);

        void DiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback);

        void DiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback);

        void ReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback);

        /// <param name="callback">Callback is not called when writeType is set to BleCharacteristicWriteType.WithoutResponse</param>
        bool WriteCharacteristic(BleCharacteristicInfo characteristic,
            byte[] data,
            BleCharacteristicWriteType writeType,
            CharacteristicWroteCallback callback);

        void SubscribeCharacteristic(BleCharacteristicInfo characteristic, CharacteristicNotificationEnabledCallback callback);
    }
}
