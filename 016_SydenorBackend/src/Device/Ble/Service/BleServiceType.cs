namespace Sydenor.Backend.Device.Ble.Service
{
    /// <summary>
    /// Names of the service problems that are logged once (their names are the log-once keys).
    /// </summary>
    public enum BleServiceType
    {
        InvalidCyclingPowerServiceSpeedRevolution,
        InvalidCyclingPowerServiceCadenceRevolution
    }
}
