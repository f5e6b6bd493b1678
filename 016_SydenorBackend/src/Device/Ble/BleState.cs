namespace Sydenor.Backend.Device.Ble
{
    /// <summary>
    /// State of the Bluetooth adapter as the BLE stack reports it.
    /// </summary>
    public enum BleState
    {
        Unknown,
        Reseting,
        Unavailable,
        Unauthorize,
        Off,
        On
    }
}
