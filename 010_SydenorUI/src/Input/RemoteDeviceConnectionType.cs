/*
 * How a remote device connects: BLE or HID, or None.
 */
namespace Sydenor.UI.Input
{
    public enum RemoteDeviceConnectionType
    {
        None,
        Ble,
        Hid
    }
}
