namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Raised when the adapter state changes.
    /// </summary>
    public delegate void BluetoothStateChangedCallback(
        IBleHwInterface hwInterface,
        BleState state);
}
