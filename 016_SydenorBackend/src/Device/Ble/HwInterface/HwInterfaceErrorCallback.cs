namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Raised when the BLE stack broke down; pending requests are gone.
    /// </summary>
    public delegate void HwInterfaceErrorCallback(
        IBleHwInterface hwInterface,
        BleHwInterfaceError error);
}
