namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Delivers a value read from a characteristic, or a notification of it.
    /// </summary>
    public delegate void CharacteristicReadCallback(
        IBleHwInterface hwInterface,
        BleCharacteristicInfo characteristic,
        BleResponse<byte[]> response);
}
