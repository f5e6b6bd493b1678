namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Cycling Power Control Point (0x2A66) op codes.
    /// </summary>
    public enum ControlPointOpCodes : byte
    {
        SetCumulativeValue = 0x01,
        UpdateSensorLocation = 0x02,
        RequestSupportedSensorLocations = 0x03,
        SetCrankLength = 0x04,
        RequestCrankLength = 0x05,
        ResponseCode = 0x20
    }
}
