using System;

namespace Sydenor.Backend.Device.Ble.Extension
{
    public static class GuidExtension
    {
        private static readonly Guid BluetoothBaseUuid = new Guid("00000000-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// A UUID for logs: a 16-bit Bluetooth UUID as "0x2A63", any other as its full form.
        /// </summary>
        public static string ToLogString(this Guid guid)
        {
            var bytes = guid.ToByteArray();
            var baseBytes = BluetoothBaseUuid.ToByteArray();
            // Guid.ToByteArray puts the first field little-endian in bytes 0-3; a 16-bit UUID has
            // only bytes 0-1 set there and the base UUID everywhere else.
            for (var i = 2; i < 16; i++)
            {
                if (bytes[i] != baseBytes[i])
                {
                    return guid.ToString("D").ToUpperInvariant();
                }
            }

            return $"0x{bytes[1]:X2}{bytes[0]:X2}";
        }
    }
}
