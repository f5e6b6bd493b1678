namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Result of a Fitness Machine Control Point request; values above ControlNotPermitted read as Reserved.
    /// </summary>
    public enum ControlPointResponseValue : byte
    {
        Reserved = 0x00,
        Success = 0x01,
        NotSupported = 0x02,
        InvalidParameter = 0x03,
        OperationFailed = 0x04,
        ControlNotPermitted = 0x05
    }
}
