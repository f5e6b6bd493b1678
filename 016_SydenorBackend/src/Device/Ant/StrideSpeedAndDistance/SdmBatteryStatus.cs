namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Battery status of the stride sensor: bits 4-5 of byte 7 of a supplementary page.
    /// </summary>
    public enum SdmBatteryStatus : byte
    {
        New = 0,
        Good = 1,
        OK = 2,
        Low = 3
    }
}
