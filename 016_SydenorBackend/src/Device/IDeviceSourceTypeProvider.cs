namespace Sydenor.Backend.Device
{
    /// <summary>
    /// Tells which source types it can supply.
    /// </summary>
    public interface IDeviceSourceTypeProvider
    {
        DeviceSourceType SupportedSourceTypes { get; }
    }
}
