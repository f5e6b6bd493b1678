namespace Sydenor.Backend.Device.Ble.Wattbike
{
    /// <summary>
    /// Message mode byte of the init packet, the last byte: the bike is to send its global messages
    /// by itself. The number is not known from this code.
    /// </summary>
    public enum WattbikeLocalMessage : byte
    {
        GlobalMessageAuto = 0x01
    }
}
