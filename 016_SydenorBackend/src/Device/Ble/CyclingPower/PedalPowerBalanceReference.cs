namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Which pedal the power balance refers to (flag bit 1); unknown when the flag is clear.
    /// </summary>
    public enum PedalPowerBalanceReference
    {
        Unknown = 0,
        Left = 1
    }
}
