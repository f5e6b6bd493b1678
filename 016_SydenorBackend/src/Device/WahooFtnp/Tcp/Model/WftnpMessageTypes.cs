/*
 * Byte message type identifiers from 1 to 7. No member is 0, so a zeroed type byte matches none.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
    public enum WftnpMessageTypes : byte
    {
        DiscoverServices = 1,
        DiscoverCharacteristics = 2,
        ReadCharacteristic = 3,
        WriteCharacteristic = 4,
        EnableCharacteristicNotifications = 5,
        CharacteristicNotification = 6,
        Echo = 7
    }
}
