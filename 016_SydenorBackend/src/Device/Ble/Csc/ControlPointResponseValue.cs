namespace Sydenor.Backend.Device.Ble.Csc
{
    /// <summary>
    /// Result of an SC Control Point request.
    /// </summary>
    public enum ControlPointResponseValue : byte
    {
        Success = 0x01,
        NotSupported = 0x02,
        InvalidParameter = 0x03,
        OperationFailed = 0x04
    }
}
