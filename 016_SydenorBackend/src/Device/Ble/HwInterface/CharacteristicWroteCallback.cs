namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Reports the result of a write; the response carries the write type used.
    /// </summary>
    public delegate void CharacteristicWroteCallback(
        IBleHwInterface hwInterface,
        BleCharacteristicInfo characteristic,
        BleResponse<BleCharacteristicWriteType> response);
}
