namespace Sydenor.Backend.Device.Ble.Zwift
{
    /// <summary>
    /// First byte of a message from a Zwift controller: the same numbers as Zp.Opcode
    /// (CONTROLLER_NOTIFICATION, BATTERY_NOTIF) and the click state message (0x37).
    /// </summary>
    public enum ZwiftMessageType : byte
    {
        BatteryLevel = (byte)Zp.Opcode.BatteryNotif,
        ControllerNotification = (byte)Zp.Opcode.ControllerNotification,
        BikeClickButtonEvent = ZwiftConstants.ClickStateMessage
    }
}
