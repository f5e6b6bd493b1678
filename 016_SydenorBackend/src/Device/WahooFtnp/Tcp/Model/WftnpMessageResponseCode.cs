/*
 * Byte-sized response codes. Success is 0, and each other value names a distinct failure, from an
 * unknown message type to an unknown protocol version.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
    public enum WftnpMessageResponseCode : byte
    {
        Success = 0,
        UnknownMessageType = 1,
        UnexpectedError = 2,
        ServiceNotFound = 3,
        CharacteristicNotFound = 4,
        CharacteristicOperationNotSupported = 5,
        CharacteristicWriteFailed = 6,
        UnknownProtocolVersion = 7,
    }
}
