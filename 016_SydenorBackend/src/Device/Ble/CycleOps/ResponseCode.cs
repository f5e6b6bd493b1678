namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Result of a CycleOps control point request, bytes 0-1 of the response.
    /// </summary>
    public enum ResponseCode : ushort
    {
        Success = 0x0001,
        OperationNotSupported = 0x0002,
        InvalidParameters = 0x0003,
        OperationFailed = 0x0004
    }
}
