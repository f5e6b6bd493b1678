namespace Sydenor.Backend.Device.Ble.Wattbike
{
    /// <summary>
    /// Message group byte of the init packet (after SetGlobalMessage). The number is not known from
    /// this code.
    /// </summary>
    public enum WattbikeGlobalMessage : byte
    {
        GlobalMessage = 0x01
    }
}
