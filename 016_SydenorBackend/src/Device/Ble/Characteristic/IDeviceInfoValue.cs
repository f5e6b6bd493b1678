namespace Sydenor.Backend.Device.Ble.Characteristic
{
    /// <summary>
    /// A characteristic value that carries device information strings; a null string was not
    /// reported.
    /// </summary>
    public interface IDeviceInfoValue
    {
        string Manufacturer { get; }
        string ModelNumber { get; }
        string SerialNumber { get; }
        string FwRevision { get; }
        string HwRevision { get; }
    }
}
