namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Where the stride sensor is worn: bits 6-7 of byte 7 of a supplementary page.
    /// </summary>
    public enum SdmSensorLocation : byte
    {
        Laces = 0,
        Midsole = 1,
        Other = 2,
        Ankle = 3
    }
}
