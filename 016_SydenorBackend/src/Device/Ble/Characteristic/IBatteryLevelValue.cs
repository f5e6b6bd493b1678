namespace Sydenor.Backend.Device.Ble.Characteristic
{
    /// <summary>
    /// A characteristic value that carries the battery level in percent (null when not reported).
    /// </summary>
    public interface IBatteryLevelValue
    {
        int? BatteryLevel { get; }
    }
}
