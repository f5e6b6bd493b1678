/*
 * Fixed sizes and values for the wire format: protocol version, header length, UUID length and the
 * maximum data length.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
    public static class WftnpConstants
    {
        public const byte Version = 0x01;
        public const int HeaderSize = 6;
        public const int UuidSize = 16;
        public const int MaxDataLength = 4096;
        public const int CharacteristicPropertyBlockSize = 1;
        /// <summary>
        /// Each characteristic entry is 16 + 1 = 17 bytes: a UUID followed by one property byte.
        /// </summary>
        public const int CharacteristicBlockSize = UuidSize + CharacteristicPropertyBlockSize;
        /// <summary>
        /// Format string whose {0} slot takes a 16-bit UUID in four hex digits to form the full
        /// 128-bit Bluetooth base UUID.
        /// </summary>
        public const string WftnpBleServiceUuidTemplate = "0000{0}-0000-1000-8000-00805f9b34fb";
    }
}
