/*
 * Callback signatures through which a WclBleGattThread reports connection, disconnection and
 * discovered services, and a WclBleMainThread learns that one of its gatt threads stopped.
 */
namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    internal delegate void GattThreadStopped(WclBleMainThread thread, WclBleGattThread gatt);
    internal delegate void GattConnected(WclBleGattThread gatt, BleResponse response);
    internal delegate void GattDisconnected(WclBleGattThread gatt, BleResponse response);
    internal delegate void GattServicesDiscovered(WclBleGattThread gatt, BleResponse<System.Collections.Generic.List<BleServiceInfo>> response);
}
