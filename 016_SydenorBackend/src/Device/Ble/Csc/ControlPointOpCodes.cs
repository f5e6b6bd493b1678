namespace Sydenor.Backend.Device.Ble.Csc
{
    /// <summary>
    /// SC Control Point (0x2A55) op codes.
    /// </summary>
    public enum ControlPointOpCodes : byte
    {
        SetCumulativeValue = 0x01,
        StartSensorCalibration = 0x02,
        UpdateSensorLocation = 0x03,
        RequestSupportedSensorLocations = 0x04,
        ResponseCode = 0x10
    }
}
