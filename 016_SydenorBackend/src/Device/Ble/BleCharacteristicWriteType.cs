namespace Sydenor.Backend.Device.Ble
{
    /// <summary>
    /// How a characteristic is written; the native plugins pass it on as its int value.
    /// </summary>
    public enum BleCharacteristicWriteType
    {
        WriteWithResponse = 0,
        WriteWithoutResponse = 1
    }
}
