namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Reports whether notifications were enabled for a characteristic.
    /// </summary>
    public delegate void CharacteristicNotificationEnabledCallback(
        IBleHwInterface hwInterface,
        BleCharacteristicInfo characteristic,
        BleResponse response);
}
