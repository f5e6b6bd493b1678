namespace Sydenor.Backend.Device.Ble
{
    /// <summary>
    /// Kind of a message from the native BLE plugin, taken from the first token of the message.
    /// </summary>
    public enum BleMessageType
    {
        Log,
        ManagerStateUpdated,
        PeripheralDiscovered,
        PeripheralConnected,
        PeripheralDisconnected,
        ServicesDiscovered,
        CharacteristicsDiscovered,
        CharacteristicUpdated,
        CharacteristicWrote,
        CharacteristicNotificationEnabled,
        HwInterfaceDeInitialized,
        HwInterfaceError
    }
}
