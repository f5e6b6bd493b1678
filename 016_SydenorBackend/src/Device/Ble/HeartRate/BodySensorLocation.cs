namespace Sydenor.Backend.Device.Ble.HeartRate
{
    /// <summary>
    /// Body sensor location (characteristic 0x2A38) as its byte value.
    /// </summary>
    public enum BodySensorLocation : byte
    {
        Other = 0,
        Chest = 1,
        Wrist = 2,
        Finger = 3,
        Hand = 4,
        EarLobe = 5,
        Foot = 6
    }
}
