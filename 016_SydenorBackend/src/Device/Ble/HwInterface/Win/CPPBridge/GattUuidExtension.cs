using System;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge
{
    internal static class GattUuidExtension
    {
        /// <summary>
        /// A 16-bit UUID is placed in the Bluetooth base UUID (0000xxxx-0000-1000-8000-00805F9B34FB).
        /// </summary>
        public static Guid WclGuidToNormalizedGuid(this GattUuid uuid)
        {
            if (!uuid.IsShortUuid)
            {
                return uuid.LongUuid;
            }

            return new Guid(uuid.ShortUuid, 0x0000, 0x1000, 0x80, 0x00, 0x00, 0x80, 0x5F, 0x9B, 0x34, 0xFB);
        }
    }
}
