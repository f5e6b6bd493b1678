namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Where the accumulated torque of a power measurement is measured (flag bit 3).
    /// </summary>
    public enum AccumulatedTorqueSource
    {
        WheelBased = 0,
        CrankBased = 1
    }
}
