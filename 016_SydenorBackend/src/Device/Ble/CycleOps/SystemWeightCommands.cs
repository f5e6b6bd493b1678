namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Command of the CycleOps FTMS system weight characteristic: 0x01 sets it, as
    /// CycleOpsFactory.SetSystemWeightPacket writes; the device echoes it after the 0x80 response
    /// byte.
    /// </summary>
    public enum SystemWeightCommands : byte
    {
        SetSystemWeight = 0x01,
        GetSystemWeight = 0x02
    }
}
