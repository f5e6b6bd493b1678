namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Mode byte of a control-and-target request: 0x01 power, 0x02 slope, as CycleOpsFactory
    /// writes them.
    /// </summary>
    public enum ControlType : byte
    {
        ManualPower = 0x01,
        ManualSlope = 0x02
    }
}
